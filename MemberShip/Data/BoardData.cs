/*
 * Plain data holder with an integer idx and string fields for a title, creation, update and answer
 * entries. All dates are kept as strings, not parsed, and isexpand starts false.
 */
namespace MemberShip.Data
{
    public class BoardData
    {
        public int idx { get; set; }
        public string title { get; set; }
        public string cntt { get; set; }
        public string created_at { get; set; }
        public string created_id { get; set; }
        public string updated_at { get; set; }
        public string updated_id { get; set; }
        public string answer { get; set; }
        public string answer_at { get; set; }
        public bool isexpand { get; set; }
    }
}
