/*
 * Delivery record kept entirely as strings: sequence, date, TT, name, mobile number, address, box
 * and pack counts, FNSH_YN flag, receipt number and error message; the counts need parsing before
 * arithmetic.
 */
namespace MemberShip.Data
{
    public class StoreDeliveryInfo
    {
        public string DELI_SEQ { get; set; }
        public string DELI_DT { get; set; }
        public string TT { get; set; }
        public string DELI_NM { get; set; }
        public string DELI_MOB_NO { get; set; }
        public string ADDR { get; set; }
        public string BOX_CNT { get; set; }
        public string PACK_CNT { get; set; }
        public string FNSH_YN { get; set; }
        public string ReceiptNum { get; set; }
        public string ErrMsg { get; set; }
    }
}
