/*
 * String-only data holder for one pop-up event entry: image link and sizes, target page name and
 * parameter, and yes/no fields. Flags such as ReadYN and DayOne_YN and every image size are text,
 * so callers must compare or parse them as strings.
 */
namespace MemberShip.Data
{
    public class DTO_EventPOP
    {
        public string EventSeq { get; set; }
        public string StoreCode { get; set; }
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        public string EventPOP_ImgURL { get; set; }
        public string POP_NM { get; set; }
        public string PageNM_Eng { get; set; }
        public string Page_Parameter { get; set; }
        public string ReadYN { get; set; }
        public string CloseBtnShow { get; set; }
        public string NeverOpenYN { get; set; }
        public string DayOne_YN { get; set; }
        public string ImgWidth { get; set; }
        public string ImgHeight { get; set; }
        public string ImgReSizeHeight { get; set; }
        public string ErrMsg { get; set; }
    }
}
