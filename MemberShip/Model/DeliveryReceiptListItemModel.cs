/*
 * Holds one row of a delivery receipt list as strings and raises PropertyChanged after each
 * assignment, so bound views refresh. Each setter stores the value and then notifies with the
 * property's own name, even when the new value equals the old one. Counts and dates stay as text,
 * and nothing here parses or checks them.
 */
using System.ComponentModel;

namespace MemberShip.Model
{
    public class DeliveryReceiptListItemModel : INotifyPropertyChanged
    {
        private string _receiptNumber;
        private string _agency;
        private string _applyDate;
        private string _boxCount;
        private string _bagCount;
        private string _address;
        private string _deliveryStatus;
        private string _deliveryName;
        private string _deliverySeq;
        private string _deliveryMobNumber;
        private string _errMsg;

        /// <summary>
        /// Null until a view subscribes, which is why each setter calls it through ?. and so
        /// assignments made before binding raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string ReceiptNumber
        {
            get => _receiptNumber;
            set
            {
                _receiptNumber = value;
                // The field is written before the event fires, so a handler that reads
                // ReceiptNumber back sees the new value; the same order holds in every setter
                // below.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReceiptNumber)));
            }
        }
        public string Agency
        {
            get => _agency;
            set
            {
                _agency = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Agency)));
            }
        }
        public string ApplyDate
        {
            get => _applyDate;
            set
            {
                _applyDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ApplyDate)));
            }
        }
        /// <summary>
        /// Kept as text like BagCount, so a caller that sums or compares counts must parse them
        /// first, and an empty or non-numeric string passes through unchanged.
        /// </summary>
        public string BoxCount
        {
            get => _boxCount;
            set
            {
                _boxCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BoxCount)));
            }
        }
        public string BagCount
        {
            get => _bagCount;
            set
            {
                _bagCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BagCount)));
            }
        }
        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Address)));
            }
        }
        public string DeliveryStatus
        {
            get => _deliveryStatus;
            set
            {
                _deliveryStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeliveryStatus)));
            }
        }
        public string DeliveryName
        {
            get => _deliveryName;
            set
            {
                _deliveryName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeliveryName)));
            }
        }
        public string DeliverySeq
        {
            get => _deliverySeq;
            set
            {
                _deliverySeq = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeliverySeq)));
            }
        }
        public string DeliveryMobNumber
        {
            get => _deliveryMobNumber;
            set
            {
                _deliveryMobNumber = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeliveryMobNumber)));
            }
        }
        /// <summary>
        /// Has the same notifying setter as the data fields, so an error text shown through binding
        /// updates as soon as it is assigned.
        /// </summary>
        public string ErrMsg
        {
            get => _errMsg;
            set
            {
                _errMsg = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ErrMsg)));
            }
        }
    }
}
