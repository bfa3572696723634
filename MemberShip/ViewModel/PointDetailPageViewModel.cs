/*
 * Loads the printed journal of one receipt and turns its layout tags into plain text for display.
 */
using MemberShip.Data;
using System;

namespace MemberShip.ViewModel
{
    public class PointDetailPageViewModel : BaseViewModel
    {
        ReceiptJNL receiptJNL;
        public ReceiptJNL ReceiptJNL
        {
            get
            {
                return receiptJNL;
            }

            set
            {
                receiptJNL = value;
                OnPropertyChanged("ReceiptJNL");
            }
        }

        public PointDetailPageViewModel(Receipt receipt)
        {
            // The POS and transaction numbers may be null, and the null-conditional passes null
            // instead of throwing.
            ReceiptJNL = Helper.GetReceiptJNL(receipt.TRAN_DT, receipt.TRAN_STORE, receipt.TRAN_POS_NO?.ToString(), receipt.TRAN_NO?.ToString());

            if (!string.IsNullOrEmpty(ReceiptJNL.JNL_DAT))
            {
                string Sp = Environment.NewLine + "\t";
                // Each of the four line tags becomes a newline plus a tab, and the other two tags
                // are removed; for example, "A[BLD]B[CUT]" becomes "A", a newline, a tab and "B".
                ReceiptJNL.JNL_DAT = ReceiptJNL.JNL_DAT.Replace("[NOR]", Sp).Replace("[BLD]", Sp).Replace("[HOR]", Sp).Replace("[VER]", Sp).Replace("[BMP]", "").Replace("[CUT]", "");
            }
        }
    }
}
