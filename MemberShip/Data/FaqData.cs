/*
 * One FAQ entry: int index, title, cntt text, and creation and update times with ids, the times
 * held as strings.
 */
namespace MemberShip.Data
{
    public class FaqData
    {
        public int idx { get; set; }
        public string title { get; set; }
        public string cntt { get; set; }
        public string created_at { get; set; }
        public string created_id { get; set; }
        public string updated_at { get; set; }
        public string updated_id { get; set; }
    }
}
