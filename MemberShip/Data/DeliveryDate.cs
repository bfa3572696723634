/*
 * Pairs a date's display text with the string value behind it.
 */
namespace MemberShip.Data
{
    public class DeliveryDate
    {
        public string DeliveryDate_Display { get; set; }
        public string DeliveryDate_Value { get; set; }
    }
}
