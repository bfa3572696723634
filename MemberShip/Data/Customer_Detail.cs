/*
 * Flat, all-string data holder with exactly the same members as Customer, including the "false"
 * default on delivery_kbn. The two types share no base class or interface, so a value in one must
 * be copied field by field into the other, and a member added to one is not added to the other.
 * Yes/no flags, dates and the AVB_PNT figure are all text, so callers parse or compare them as
 * strings.
 */
namespace MemberShip.Data
{
    public class Customer_Detail
    {
        public string COM_CD { get; set; }
        public string SearchKeyword { get; set; }
        public string MSHP_NO { get; set; }
        public string MSHP_CARD_NO { get; set; }
        public string MSHP_NM { get; set; }
        public string JOIN_DT { get; set; }
        public string MOB_NO { get; set; }
        public string CASH_BILL_SCPOS_NO { get; set; }
        public string CASH_BILL_USE_TP { get; set; }
        public string AVB_PNT { get; set; }
        public string BIRTHDAY { get; set; }
        public string ADDR_TP { get; set; }
        public string ADDR_1 { get; set; }
        public string ADDR_2 { get; set; }
        public string ADDR_3 { get; set; }
        public string DTL_ADDR { get; set; }
        public string ZIP_CD { get; set; }
        public string GEND_TP { get; set; }
        public string CUST_STAT_TP { get; set; }
        public string SMS_RCV_YN { get; set; }
        public string JOIN_STR_ORG_CD { get; set; }
        public string notice_kbn { get; set; }
        public string event_kbn { get; set; }
        public string my_question_kbn { get; set; }
        public string faq_kbn { get; set; }
        public string MSHP_GRD_CD { get; set; }
        public string MSHP_GRD_NM { get; set; }
        public string ST_DT { get; set; }
        public string ED_DT { get; set; }
        public string ErrMsg { get; set; }
        public string EMP_ID { get; set; }
        public string Withdrawal { get; set; }
        public string STORENM { get; set; }

        public string mem_id { get; set; }
        public string Mem_pw { get; set; }

        public string Std_CompanyNM { get; set; }
        public string Std_StoreNM { get; set; }

        public string status { get; set; }
        public string msg { get; set; }

        public string push_token { get; set; }
        /// <summary>
        /// Default is the string "false", matching Customer; a string comparison is needed, so any
        /// other spelling or casing won't match it.
        /// </summary>
        public string delivery_kbn { get; set; } = "false";
    }
}
