/*
 * Drives a receipt and point history screen. The constructor copies the logged-in customer and
 * point score from Constants, computes two-digit labels for the previous three months and runs an
 * initial search. OnSearch maps a period code to StartDate and EndDate in yyyyMMdd, loads receipts
 * through Helper, keeps only complete ones and sets EmptyView. Code "99" instead opens a popup
 * whose chosen date comes back through PrevPointInfoPopup_OnSelectDate, which searches that whole
 * month. Std_Date carries the last chosen date into the next popup.
 */
using MemberShip.Data;
using MemberShip.Popups;
using MemberShip.Util;
using MemberShip.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class PointPageViewModel : BaseViewModel
    {
        ObservableCollection<Receipt> receiptItems;
        Receipt selectedReceiptItem;

        Customer customer;
        PointScore pointScore;

        public bool _emptyView = false;
        public string _startDate;
        public string _endDate;

        /// <summary>
        /// Each get builds a new Command. The detail page receives the selected receipt, then the
        /// selection is reset to null, and the null guard makes a call with nothing selected a
        /// no-op.
        /// </summary>
        public ICommand PointDetailCommand => new Command(OnShowDetail);
        private void OnShowDetail()
        {
            if (SelectedReceiptItem == null) return;

            PointDetailPage pointDetailPage = new PointDetailPage(SelectedReceiptItem);
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, pointDetailPage, true);

            SelectedReceiptItem = null;
        }

        public ICommand PointBarcodeCommand => new Command(ShowPointBarcode);

        private void ShowPointBarcode()
        {
            PointBarcodePage PointBarcodePage = new PointBarcodePage();
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, PointBarcodePage, false);
        }

        /// <summary>
        /// The parameter is a period code; anything that is not a string becomes null in OnSearch
        /// and takes the default branch.
        /// </summary>
        public ICommand SearchCommand => new Command<object>((p) => OnSearch(p));



        public ObservableCollection<Receipt> ReceiptItems
        {
            get { return receiptItems; }
            set { receiptItems = value; OnPropertyChanged(nameof(ReceiptItems)); }
        }


        public Receipt SelectedReceiptItem
        {
            get { return selectedReceiptItem; }
            set { selectedReceiptItem = value; OnPropertyChanged(nameof(SelectedReceiptItem)); }
        }

        public Customer Customer
        {
            get { return customer; }
            set { customer = value; OnPropertyChanged(nameof(Customer)); }
        }

        public PointScore PointScore
        {
            get { return pointScore; }
            set { pointScore = value; OnPropertyChanged(nameof(PointScore)); }
        }

        public bool EmptyView
        {
            get { return _emptyView; }
            set { _emptyView = value; OnPropertyChanged(nameof(EmptyView)); }
        }

        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; OnPropertyChanged(nameof(StartDate)); }
        }

        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; OnPropertyChanged(nameof(EndDate)); }
        }

        public DateTime? MyDate { get; set; }
        /// <summary>
        /// Two-digit month labels for one to three months back, fixed at construction, e.g. a view
        /// model built in January gets "12", "11" and "10".
        /// </summary>
        public string Prev_1_Month { get; set; }
        public string Prev_2_Month { get; set; }
        public string Prev_3_Month { get; set; }

        /// <summary>
        /// The last date picked in the popup, as yyyyMMdd; it is empty until the first pick and is
        /// passed to each new popup's constructor.
        /// </summary>
        private string Std_Date = string.Empty;

        public PointPageViewModel()
        {
            Customer = Constants.LoginCustomer;
            PointScore = Constants.LoginPointScore;

            DateTime aDate = System.DateTime.Now;
            aDate = aDate.AddMonths(-1);
            Prev_1_Month = aDate.ToString("MM");

            aDate = System.DateTime.Now;
            aDate = aDate.AddMonths(-2);
            Prev_2_Month = aDate.ToString("MM");

            aDate = System.DateTime.Now;
            aDate = aDate.AddMonths(-3);
            Prev_3_Month = aDate.ToString("MM");


            // The initial load uses the rolling one-month range, so StartDate and EndDate hold
            // values before any later search.
            OnSearch("1");
        }

        private ObservableCollection<Receipt> GetPointReceiptHistory(string start, string end)
        {
            List<Receipt> receiptLst;
            receiptLst = Helper.GetReceiptList(start, end);
            ObservableCollection<Receipt> ReceiptList = new ObservableCollection<Receipt>();
            receiptLst.ForEach(c =>
            {
                // Keeps only receipts whose five listed fields are all non-null. When none pass,
                // an empty collection, not null, is returned, and OnSearch treats that as no data.
                if (c.OCCUR_POINT != null && c.POINT_DT != null && c.POINT_FLAG_NM != null && c.SALE_AMT != null && c.SALE_KBN != null)
                {
                    ReceiptList.Add(c);
                }
            });

            return ReceiptList;
        }


        private async void OnSearch(object param)
        {
            var Search_Param = param as string;

            switch (Search_Param)
            {
                case "1":
                    {
                        // Rolling range from the same day last month to today. AddMonths clamps to
                        // the shorter month, so on the 31st after a 30-day month the range starts
                        // on the 30th.
                        DateTime aDate = System.DateTime.Now;
                        aDate = aDate.AddMonths(-1);
                        StartDate = aDate.ToString("yyyyMMdd");


                        aDate = System.DateTime.Now;
                        EndDate = aDate.ToString("yyyyMMdd");
                    }
                    break;
                case "-1":
                    {
                        DateTime aDate = System.DateTime.Now;
                        DateTime prevDate = aDate.AddMonths(-1);
                        // In "yyyyMM01" the 0 and 1 are copied literally, so the start is the
                        // first of the month one month back. DaysInMonth supplies the last day,
                        // e.g. 29 for a leap-year February.
                        StartDate = prevDate.ToString("yyyyMM01");

                        int DateCount = System.DateTime.DaysInMonth(prevDate.Year, prevDate.Month);
                        aDate = new DateTime(prevDate.Year, prevDate.Month, DateCount);
                        EndDate = aDate.ToString("yyyyMMdd");
                    }
                    break;
                case "-2":
                    {
                        DateTime aDate = System.DateTime.Now;
                        // Same whole-month range as "-1", but two months back; "-3" below goes
                        // back three.
                        DateTime prevDate = aDate.AddMonths(-2);
                        StartDate = prevDate.ToString("yyyyMM01");

                        int DateCount = System.DateTime.DaysInMonth(prevDate.Year, prevDate.Month);
                        aDate = new DateTime(prevDate.Year, prevDate.Month, DateCount);
                        EndDate = aDate.ToString("yyyyMMdd");
                    }
                    break;
                case "-3":
                    {
                        DateTime aDate = System.DateTime.Now;
                        DateTime prevDate = aDate.AddMonths(-3);
                        StartDate = prevDate.ToString("yyyyMM01");

                        int DateCount = System.DateTime.DaysInMonth(prevDate.Year, prevDate.Month);
                        aDate = new DateTime(prevDate.Year, prevDate.Month, DateCount);
                        EndDate = aDate.ToString("yyyyMMdd");
                    }
                    break;
                case "99":
                    {
                        // The popup result arrives through PrevPointInfoPopup_OnSelectDate, so this branch
                        // returns without searching.
                        PrevPointInfoPopup popup = new PrevPointInfoPopup(Std_Date);
                        popup.OnSelectDate += PrevPointInfoPopup_OnSelectDate;

                        await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                        return;
                    }



                // Other codes, including null, keep the previous StartDate and EndDate and search
                // that range again.
                default:
                    break;
            }

            // Only the length is checked. The branches above always produce 8 characters, so these
            // alerts can fire only for values written through the public setters or fields.
            if (string.IsNullOrEmpty(StartDate) || StartDate.Length != 8)
            {
                await Application.Current.MainPage.DisplayAlert("조건확인", "시작날짜를 정확히 입력하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(EndDate) || EndDate.Length != 8)
            {
                await Application.Current.MainPage.DisplayAlert("조건확인", "종료날짜를 정확히 입력하세요", "Ok");
                return;
            }

            // EmptyView is set before the alert, so the empty state shows while the alert is open.
            // When results exist it is cleared after assignment.
            ReceiptItems = GetPointReceiptHistory(StartDate, EndDate);
            if (ReceiptItems == null || ReceiptItems.Count == 0)
            {
                EmptyView = true;
                await Application.Current.MainPage.DisplayAlert("알림", "데이터가 존재하지 않습니다.", "Ok");
                return;
            }

            EmptyView = false;
        }

        /// <summary>
        /// Raised by the popup opened in the "99" branch. A null or empty value is ignored and
        /// changes nothing.
        /// </summary>
        private async void PrevPointInfoPopup_OnSelectDate(object sender, string e)
        {
            if (!string.IsNullOrEmpty(e))
            {
                Std_Date = e;

                // e must be exactly yyyyMMdd or ParseExact throws. The day is dropped and the
                // range covers the whole picked month, e.g. any day in February gives 01 to 28 or
                // 29.
                DateTime aDate = DateTime.ParseExact(e, "yyyyMMdd", null);
                StartDate = aDate.ToString("yyyyMM01");
                int DateCount = System.DateTime.DaysInMonth(aDate.Year, aDate.Month);
                EndDate = new DateTime(aDate.Year, aDate.Month, DateCount).ToString("yyyyMMdd");

                if (string.IsNullOrEmpty(StartDate) || StartDate.Length != 8)
                {
                    await Application.Current.MainPage.DisplayAlert("조건확인", "시작날짜를 정확히 입력하세요", "Ok");
                    return;
                }

                if (string.IsNullOrEmpty(EndDate) || EndDate.Length != 8)
                {
                    await Application.Current.MainPage.DisplayAlert("조건확인", "종료날짜를 정확히 입력하세요", "Ok");
                    return;
                }

                ReceiptItems = GetPointReceiptHistory(StartDate, EndDate);
                if (ReceiptItems == null || ReceiptItems.Count == 0)
                {
                    // Unlike OnSearch, EmptyView is set only after the alert is dismissed.
                    await Application.Current.MainPage.DisplayAlert("알림", "데이터가 존재하지 않습니다.", "Ok");
                    EmptyView = true;
                    return;
                }


                EmptyView = false;
            }
        }

    }
}
