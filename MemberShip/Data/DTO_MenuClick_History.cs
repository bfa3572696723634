/*
 * String-only record of one page visit by a member, with its click date, page names and three
 * spare text values.
 */
namespace MemberShip.Data
{
    public class DTO_MenuClick_History
    {
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        public string ClickDate { get; set; }
        public string PageNM_Eng { get; set; }
        public string PageNM_Kor { get; set; }
        public string TempValue1 { get; set; }
        public string TempValue2 { get; set; }
        public string TempValue3 { get; set; }
    }
}
