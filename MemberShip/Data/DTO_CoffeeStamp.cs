/*
 * String-only data holder for a member's stamp tally at a store; counts are text, so parse
 * AllStamp_Cnt, CPON_Cnt and Remainder_Cnt before arithmetic.
 */
namespace MemberShip.Data
{
    public class DTO_CoffeeStamp
    {
        public string StoreCode { get; set; }
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        public string AllStamp_Cnt { get; set; }
        public string CPON_NO { get; set; }
        public string CPON_Cnt { get; set; }
        public string Remainder_Cnt { get; set; }
        public string ItemUnit { get; set; }
        public string ProcessMsg { get; set; }
    }
}
