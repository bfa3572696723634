/*
 * Outcome of a point-saving call as three strings, including an error message.
 */
namespace MemberShip.Data
{
    public class PointSaving
    {
        public string OUT_INQ_RESULT { get; set; }
        public string AV_ERROR { get; set; }
        public string ErrMsg { get; set; }
    }
}
