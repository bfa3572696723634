/*
 * Keeps process-wide static state: the signed-in customer, their point score, and a Firebase token
 * string.
 */
using MemberShip.Data;

namespace MemberShip
{
    public class Constants
    {
        /// <summary>
        /// Static, so every caller shares this one value, which stays null until assigned.
        /// </summary>
        public static Customer LoginCustomer { get; set; }
        public static PointScore LoginPointScore { get; set; }
        public Constants()
        {
            
        }

        public static string FirebaseToken = "Token";
        
    }
}
