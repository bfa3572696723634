/*
 * Member receipt record: MSHP_NO, StartDate and EndDate are strings, while most transaction, sale
 * and point values are typed object and need converting; TRAN_STORE, TRAN_DT and ErrMsg are the
 * other string fields.
 */
namespace MemberShip.Data
{
    public class Receipt
    {
        public string MSHP_NO { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public object POINT_DT { get; set; }
        public object POINT_FLAG_NM { get; set; }
        public object SALE_KBN { get; set; }
        public object SALE_AMT { get; set; }
        public object OCCUR_POINT { get; set; }
        public object USE_POINT { get; set; }
        public object USABLE_POINT { get; set; }
        public string TRAN_STORE { get; set; }
        public object TRAN_STORE_NM { get; set; }
        public string TRAN_DT { get; set; }
        public object TRAN_POS_NO { get; set; }
        public object TRAN_NO { get; set; }
        public string ErrMsg { get; set; }
    }
}
