/*
 * String-only record of one error: system, method, user, runtime platform and message text.
 */
namespace MemberShip.Data
{
    public class DTO_ErrorLog
    {
        public string SystemNM { get; set; }
        public string MethodNM { get; set; }
        public string UserID { get; set; }
        public string RuntimePlatform { get; set; }
        public string ErrorMsg { get; set; }
    }
}
