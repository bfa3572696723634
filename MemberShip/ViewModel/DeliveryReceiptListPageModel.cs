/*
 * Turns the logged-in member's store delivery records into rows for a list. The constructor only
 * captures Constants.LoginCustomer as Customer and loads nothing. SetDeliveryList does the loading
 * when called: it fetches deliveries by that customer's membership number and join store, maps
 * each StoreDeliveryInfo to a DeliveryReceiptListItemModel, and formats the date with
 * FormatDotDate and HourFormat12. DeliveryApplyCommand opens the delivery request page.
 */
using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
/// <summary>
/// View model for the delivery request list, filled by SetDeliveryList for the logged-in member and
/// join store.
/// </summary>
public class DeliveryReceiptListPageModel : BaseViewModel
    {
        private Customer customer;
        private ObservableCollection<DeliveryReceiptListItemModel> _receiptListItems;
        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }
        public ICommand DeliveryApplyCommand => new Command(OnDeliveryApply);
        public ObservableCollection<DeliveryReceiptListItemModel> ReceiptListItems
        {
            get { return _receiptListItems; }
            set
            {
                _receiptListItems = value;
                OnPropertyChanged("ReceiptListItems");
            }
        }

        /// <summary>
        /// Customer is read once here, so a later change to Constants.LoginCustomer is not seen
        /// until a new instance is made; SetDeliveryList reads MSHP_NO and JOIN_STR_ORG_CD from it
        /// and throws if Customer is null.
        /// </summary>
        public DeliveryReceiptListPageModel()
        {
            Customer = Constants.LoginCustomer;
        }

        /// <summary>
        /// Returns a new collection of four fixed entries each call, with literal values and no
        /// server call.
        /// </summary>
        private ObservableCollection<DeliveryReceiptListItemModel> GetSampleItems()
        {
            return new ObservableCollection<DeliveryReceiptListItemModel>() {
                new DeliveryReceiptListItemModel () {ReceiptNumber = "1234566767778888888", Agency="낙천점", ApplyDate = "2020.08.29.03:00PM 예약", BoxCount = "3", BagCount = "2", Address ="서울 중구 예시동 샘플빌딩 3층", DeliveryStatus="배송완료"},
                new DeliveryReceiptListItemModel () {ReceiptNumber = "1234566767778888888", Agency="낙천점", ApplyDate = "2020.08.29.03:00PM 예약", BoxCount = "3", BagCount = "2", Address ="서울 중구 예시동 샘플빌딩 3층", DeliveryStatus="배송중"},
                new DeliveryReceiptListItemModel () {ReceiptNumber = "1234566767778888888", Agency="낙천점", ApplyDate = "2020.08.29.03:00PM 예약", BoxCount = "3", BagCount = "2", Address ="서울 중구 예시동 샘플빌딩 3층", DeliveryStatus="배송완료"},
                new DeliveryReceiptListItemModel () {ReceiptNumber = "1234566767778888888", Agency="낙천점", ApplyDate = "2020.08.29.03:00PM 예약", BoxCount = "3", BagCount = "2", Address ="서울 중구 예시동 샘플빌딩 3층", DeliveryStatus="배송중"}
                };
        }

        /// <summary>
        /// The cast throws InvalidCastException unless MainPage is a NavigationPage, and the push
        /// is not awaited, so this returns before the page appears.
        /// </summary>
        private void OnDeliveryApply()
        {
            DeliveryRequestPage deliveryRequestPage = new DeliveryRequestPage();
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).PushAsync(deliveryRequestPage);
        }

        public void SetDeliveryList()
        {
            // foreach below needs a non-null list; an empty list gives an empty ReceiptListItems.
            List<StoreDeliveryInfo> deliveries = Helper.GetStoreDeliveryList(Customer.MSHP_NO, Customer.JOIN_STR_ORG_CD);
            // Rows are built in a separate collection and assigned once at the end, so bindings
            // get a single ReceiptListItems change rather than one per added row.
            ObservableCollection<DeliveryReceiptListItemModel> models = new ObservableCollection<DeliveryReceiptListItemModel>();
            foreach (var s in deliveries)
            {
                DeliveryReceiptListItemModel item = new DeliveryReceiptListItemModel();
                item.Address = s.ADDR;
                item.BoxCount = s.BOX_CNT;
                // An 8-character DELI_DT is taken as yyyyMMdd and TT as an hour; otherwise TT is
                // shown as given. int.Parse throws when TT is not a number.
                if (s.DELI_DT != null && s.DELI_DT.Length  == 8)
                {
                    // For example, "20200829" and TT "15" give "2020.08.29 3:00 PM예약".
                    item.ApplyDate = FormatDotDate(s.DELI_DT) + " " +  HourFormat12( int.Parse( s.TT)) + "예약";
                }
                else
                {
                    // A null TT concatenates as an empty string, leaving just the suffix.
                    item.ApplyDate = s.TT + "예약";
                }
                
                item.ReceiptNumber = s.ReceiptNum;
                // FNSH_YN is shown as the status text without any mapping.
                item.DeliveryStatus = s.FNSH_YN;
                item.BagCount = s.PACK_CNT;
                item.DeliveryName = s.DELI_NM;
                item.DeliverySeq = s.DELI_SEQ;
                item.DeliveryMobNumber = s.DELI_MOB_NO;
                item.ErrMsg = s.ErrMsg;
                models.Add(item);
            }
            // Replaces the whole collection, so rows from an earlier call are dropped.
            ReceiptListItems = models;
        }

        /// <summary>
        /// Inserts dots into an 8-character yyyyMMdd string, for example "20200829" becomes
        /// "2020.08.29".
        /// </summary>
        private string FormatDotDate(string _date)
        {
            string iDate = _date;
            // Substring throws when the string is shorter than 8 characters; the caller only
            // passes strings of exactly that length.
            string iYear = iDate.Substring(0, 4);
            string iMonth = iDate.Substring(4, 2);
            string iDay = iDate.Substring(6, 2);
            return iYear + "." + iMonth + "." + iDay;
        }

        /// <summary>
        /// Converts a 0-23 hour to 12-hour form with the minutes always 00: 0 gives "12:00 AM", 12
        /// gives "12:00 PM", 15 gives "3:00 PM".
        /// </summary>
        private string HourFormat12(int hour)
        {
            int displayHour = hour;
            string am_pm = "AM";

            // Hours 1 through 11 fall through every branch and stay AM, for example 9 gives "9:00
            // AM".
            if (displayHour == 0)
                displayHour = 12;
            else if (displayHour == 12)
                am_pm = "PM";
            else if (displayHour > 12)
            {
                displayHour -= 12;
                am_pm = "PM";
            }
            // The {1:00} format turns the constant 0 into "00", while the hour gets no padding.
            return string.Format("{0}:{1:00} {2}", displayHour, 0, am_pm);
        }
    }
}
