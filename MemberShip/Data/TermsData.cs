/*
 * Response holding status and message strings plus two terms strings and a store code.
 */
namespace MemberShip.Data
{
    public class TermsData
    {
        public string status { get; set; }
        public string msg { get; set; }
        public string terms1 { get; set; }
        public string terms2 { get; set; }
        public string store_code { get; set; }
    }
}
