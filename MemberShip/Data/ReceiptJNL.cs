/*
 * Receipt journal record whose transaction keys, bill number and ErrMsg are typed object; JNL_DAT
 * is the only string field.
 */
using System;

namespace MemberShip.Data
{
    public class ReceiptJNL
    {
        public Object TRAN_DT { get; set; }
        public Object TRAN_STORE { get; set; }
        public Object TRAN_POS_NO { get; set; }
        public Object TRAN_NO { get; set; }
        public Object BILL_NO { get; set; }
        public string JNL_DAT { get; set; }
        public Object ErrMsg { get; set; }
    }
}
