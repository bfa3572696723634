/*
 * Bindable list-row model for a basket item: checked state, image, name, colour, count and price.
 * Every setter stores its value and then raises PropertyChanged with that property's name, even
 * when the new value equals the old one, so bound views refresh on every assignment. Count and
 * price are ints, so both start at 0 and no setter checks their range.
 */
using System.ComponentModel;
namespace MemberShip.Model
{
    public class ShoppingBasketListItemModel : INotifyPropertyChanged
    {
        private bool _isChecked;
        private string _itemImage;
        private string _itemName;
        private string _itemColor;
        private int _itemCount;
        private int _itemPrice;
        /// <summary>
        /// Null until a listener subscribes, which is why each setter uses the null-conditional
        /// call.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                this._isChecked = value;
                // Raised after the field is written, so a handler that reads IsChecked sees the
                // new value; setting true twice raises two notices.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public string ItemImage
        {
            get
            {
                return this._itemImage;
            }

            set
            {
                this._itemImage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemImage)));
            }
        }

        public string ItemName
        {
            get
            {
                return this._itemName;
            }

            set
            {
                this._itemName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemName)));
            }
        }

        public string ItemColor
        {
            get
            {
                return this._itemColor;
            }

            set
            {
                this._itemColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemColor)));
            }
        }

        public int ItemCount
        {
            get
            {
                return this._itemCount;
            }

            set
            {
                this._itemCount = value;
                // Accepts any int, including zero or negative, since no range check is made before
                // storing and notifying.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemCount)));
            }
        }

        public int ItemPrice
        {
            get
            {
                return this._itemPrice;
            }

            set
            {
                this._itemPrice = value;
                // nameof keeps the raised name tied to the property, so renaming ItemPrice also
                // renames the notice bound views listen for.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemPrice)));
            }
        }
    }
}
