/*
 * Holds a login id and password as plain settable strings.
 */
namespace MemberShip.Model
{
    public class LoginInfo 
    {
        public string LoginId { get; set; }
        public string LoginPw { get; set; }
    }
}
