/*
 * Holds a single member id string, mem_id, and nothing else.
 */
namespace MemberShip.Data
{
    public class SendSMSFindPwData
    {
        public string mem_id { get; set; }
    }
}
