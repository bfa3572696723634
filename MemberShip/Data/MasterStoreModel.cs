/*
 * Store master record with company and store codes and names, business and contact details, open
 * and close dates, creation fields, a StampKBN flag and blog and KakaoChannel links, every field a
 * string.
 */
namespace MemberShip.Data
{
    public class MasterStoreModel
    {
        /// <summary>
        /// idx is a string here while EventData and FaqData use int idx, so comparing them requires
        /// parsing.
        /// </summary>
        public string idx { get; set; }
        public string company_code { get; set; }
        public string company_nm { get; set; }
        public string store_code { get; set; }
        public string store_name { get; set; }
        public string store_sentence { get; set; }
        public string corporate_num { get; set; }
        public string representative { get; set; }
        public string postcode { get; set; }
        public string addr1 { get; set; }
        public string addr2 { get; set; }
        public string tel { get; set; }
        public string fax { get; set; }
        public string open_date { get; set; }
        public string close_date { get; set; }
        public string create_at { get; set; }
        public string create_id { get; set; }
        public string StampKBN { get; set; }
        public string BlogURL { get; set; }
        public string KakaoChannelURL { get; set; }
    }
}
