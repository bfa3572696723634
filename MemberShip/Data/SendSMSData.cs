/*
 * SMS request payload; StoreCode and EMP_ID start with fixed defaults, so only PhoneNum and Msg
 * need setting unless those defaults should change.
 */
namespace MemberShip.Data
{
    public class SendSMSData
    {
        public string PhoneNum { get; set; }
        public string Msg { get; set; }
        public string StoreCode { get; set; } = "0000";
        public string EMP_ID { get; set; } = "PointApp";
        public string ErrMsg { get; set; }
    }
}
