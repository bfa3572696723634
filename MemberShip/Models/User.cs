/*
 * Pairs a user name with a password, both as plain strings.
 */
namespace Membership.Models
{
    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
