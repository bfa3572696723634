/*
 * Server response envelopes sharing status and msg strings: a plain form, one adding find_id and
 * find_pw, and a generic one whose data list carries items of type T.
 */
using System.Collections.Generic;

namespace MemberShip.Data
{
    public class ResponseData
    {
        public string status { get; set; }
        public string msg { get; set; }
    }

    public class ResponseFindData
    {
        public string status { get; set; }
        public string msg { get; set; }
        public string find_id { get; set; }
        public string find_pw { get; set; }
    }

    public class ResponseData<T>
    {
        public string status { get; set; }
        public string msg { get; set; }
        public List<T> data { get; set; }
    }
}
