/*
 * Member point values are doubles beside membership number and name; ErrMsg is typed object, so
 * readers must convert it before use.
 */
using System;

namespace MemberShip.Data
{
    public class PointScore
    {
        public string MSHP_NO { get; set; }
        public string MSHP_NM { get; set; }
        public double SAVE_PNT { get; set; }
        public double AVB_PNT { get; set; }
        public double Gain_PNT { get; set; }
        public double DIS_PNT { get; set; }
        public Object ErrMsg { get; set; }
    }
}
