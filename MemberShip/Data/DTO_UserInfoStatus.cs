/*
 * Member status record: membership number, member id, company code and four profile values, each
 * paired with a matching _InPut_KBN field, plus an input result, a CloseBtnShow flag and an error
 * message, every field a string.
 */
namespace MemberShip.Data
{
    public class DTO_UserInfoStatus
    {
        public string MSHP_NO { get; set; }
        public string mem_id { get; set; }
        public string COM_CD { get; set; }
        public string GEND_TP { get; set; }
        public string ZIP_CD { get; set; }
        public string BIRTHDAY { get; set; }
        public string CASH_BILL_SCPOS_NO { get; set; }
        public string GEND_TP_InPut_KBN { get; set; }
        public string ZIP_CD_InPut_KBN { get; set; }
        public string BIRTHDAY_InPut_KBN { get; set; }
        public string CASH_BILL_SCPOS_NO_InPut_KBN { get; set; }
        public string InPut_Result { get; set; }
        public string CloseBtnShow { get; set; }
        public string ErrMsg { get; set; }
    }
}
