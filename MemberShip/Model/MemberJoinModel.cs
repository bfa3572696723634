/*
 * Holds member-join form choices and text inputs, with no change notification or validation.
 */
namespace MemberShip.Model
{
    public class MemberJoinModel
    {
        public bool IsPrivate { get; set; }
        public bool IsMale { get; set; }
        public bool IsFeMale { get; set; }
        /// <summary>
        /// Starts as true, so SMS reception is on unless the form turns it off.
        /// </summary>
        public bool IsSMSRcv { get; set; } = true;

        public string Password { get; set; }
        public string PasswordConfirm { get; set; }
        public string CertificationNumber { get; set; }
        public string Address { get; set; }
    }
}
