/*
 * Holds a single receipt number and raises PropertyChanged with its name whenever it is assigned,
 * so a bound view can show the new value.
 */
using System.ComponentModel;

namespace MemberShip.Model
{
    public class PointBarcodeModel : INotifyPropertyChanged
    {
        private string _receiptNumber;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ReceiptNumber
        {
            get => _receiptNumber;
            set
            {
                _receiptNumber = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReceiptNumber)));
            }
        }
    }
}
