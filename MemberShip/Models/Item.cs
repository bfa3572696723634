/*
 * Holds one member's record as plain settable properties; nothing here checks or fills any of
 * them.
 */
using System;

namespace Membership.Models
{
    /// <summary>
    /// One member record. Dates other than Joined may be missing; a save stores a missing one as
    /// 0001-01-01.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// The mock store adds items without assigning or checking Id, so the caller's value is
        /// kept as given.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// The member list's search matches FirstName and LastName ignoring case, and treats a null
        /// name as empty.
        /// </summary>
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Sex is free text; the mock members use "F" and "M".
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// Joined is the only date that cannot be null. The member list sorts on it, and an unset
        /// one is DateTime.MinValue, which sorts as the oldest.
        /// </summary>
        public DateTime Joined { get; set; }
        /// <summary>
        /// Each nullable date below holds null when that date is unknown.
        /// </summary>
        public DateTime? ZionBaptismDate { get; set; }
        public DateTime? DOB { get; set; }
        public DateTime? SpouseDOB { get; set; }
        public DateTime? FinalClassDate { get; set; }
        public DateTime? CelebrationDate { get; set; }
        public DateTime? FollowUpDate { get; set; }
        public bool BaptismCandidate { get; set; }
        public bool ChristianExp { get; set; }
        public bool WatchCare { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        public string Phone { get; set; }
        public string EmergContactName { get; set; }
        public string EmergContactPhone { get; set; }
        public string Occupation { get; set; }
        public string SpouseName { get; set; }
        public string Passions { get; set; }
        public string PhotoUrl { get; set; }
        public string Comments { get; set; }
        public string BirthCity { get; set; }
        public string BirthState { get; set; }
        public string BirthCountry { get; set; }
        public string FollowUpName { get; set; }
        public string FormerChurch { get; set; }
        public string FormerChurchCity { get; set; }
        public string FormerChurchState { get; set; }
        public string FormerPastor { get; set; }
    }
}
