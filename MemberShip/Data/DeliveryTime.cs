using System;

namespace MemberShip.Data
{
    /// <summary>
    /// OrderLimit and OrderCnt are strings and must be parsed before comparing.
    /// </summary>
    public class DeliveryTime
    {
        public string NowDate { get; set; }
        public string STORE_CD { get; set; }
        public string DayOfWeek { get; set; }
        public string TT_KBN { get; set; }
        public string TT { get; set; }
        public string TT_NM { get; set; }
        public string ST_DT { get; set; }
        public string ED_DT { get; set; }
        public string OrderLimit { get; set; }
        public string OrderCnt { get; set; }
    }
}
