/*
 * Holds a blog link and a Kakao channel link, each paired with a visibility flag. Setting a flag
 * only stores the value and raises no change notification.
 */
namespace MemberShip.ViewModel
{
    public class Banner
    {
        public string BlogURL { get; set; }
        public string KakaoChannelURL { get; set; }

        private bool blogURL_Visible;

        public bool BlogURL_Visible
        {
            get { return blogURL_Visible; }
            set { blogURL_Visible = value; }
        }
        private bool kakaoChannelURL_Visible;

        public bool KakaoChannelURL_Visible
        {
            get { return kakaoChannelURL_Visible; }
            set { kakaoChannelURL_Visible = value; }
        }
    }

}
