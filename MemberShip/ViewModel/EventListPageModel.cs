/*
 * Shows the event list for the logged-in member's join store and opens a detail page for the
 * chosen event. The constructor reads Constants.LoginCustomer, which must already be set, asks
 * Helper for that store's events and fills EventListItems. EventDetailCommand then pushes
 * EventDetailPage for SelectedEventItem and clears the selection. GetSampleItems builds fixed
 * entries of a different model type, EventListModel.
 */
using System.Collections.ObjectModel;
 using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Views;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using MemberShip.Extensions;

namespace MemberShip.ViewModel
{
    public class EventListPageModel : BaseViewModel
    {
        #region 프로퍼티


        /// <summary>
        /// Each read creates a new Command bound to OnShowEventDetail.
        /// </summary>
        public ICommand EventDetailCommand => new Command(OnShowEventDetail);

        
        /// <summary>
        /// Backing field for the bound event list; it stays null when the constructor's load fails.
        /// </summary>
        private ObservableCollection<EventData> _eventListItems;
        public ObservableCollection<EventData> EventListItems
        {
            get { return _eventListItems; }
            set
            {
                _eventListItems = value;
                OnPropertyChanged(nameof(EventListItems));

            }
        }

        /// <summary>
        /// 리스트에서 선택된 항목 프로퍼티
        /// </summary>
        private EventData _selectedEventItem;
        public EventData SelectedEventItem
        {
            get { return _selectedEventItem; }
            set
            {
                _selectedEventItem = value;
                OnPropertyChanged(nameof(SelectedEventItem));

            }
        }

        private Customer customer;

        public Customer Customer
        {
            get { return customer; }
            set { customer = value;
                OnPropertyChanged(nameof(Customer));
            }
        }

        #endregion Properties

        /// <summary>
        /// Loads events once, when the page model is created; nothing else in this class reloads
        /// them.
        /// </summary>
        public EventListPageModel()
        {
            Customer = Constants.LoginCustomer;

            var eventResponse = Helper.GetEventData(Customer.JOIN_STR_ORG_CD);
            // A null response, status "false" or an empty data list all end here. The alert shows
            // the server message, or no message when the response itself is null. The alert is not
            // awaited, and EventListItems is left null.
            if(eventResponse == null || eventResponse.status == "false" || eventResponse.data.Any() == false)
            {
                Application.Current.MainPage.DisplayAlert("이벤트", eventResponse?.msg, "Ok");
                return;
            }
            // Converts the returned data into an ObservableCollection so the bound list receives
            // change notifications.
            EventListItems = eventResponse.data.ToObservableCollection();
        }

        /// <summary>
        /// Detail 화면 보이기
        /// </summary>
        private void OnShowEventDetail()
        {
            // Does nothing when no event is selected, including right after the reset below.
            if (SelectedEventItem == null)
                return;

            // The detail page receives the selected EventData object directly.
            var eventDetailPage = new EventDetailPage(SelectedEventItem);

            (Application.Current.MainPage as NavigationPage)?.PushAsync(eventDetailPage, true);

            // Clearing goes through the property, so bound views are told the selection is gone.
            SelectedEventItem = null;
        }


        /// <summary>
        ///  Test 자료
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<EventListModel> GetSampleItems()
        {
            // Returns entries with identical literal text and dates and an empty Image; it reads
            // neither Helper nor the customer.
            return new ObservableCollection<EventListModel>()
            {
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"},
                new EventListModel(){EventTitle="카드로 첫 결제시, 10,000원 캐시백!", EventStartDate="2020.03.29",EventEndDate = "2020.09.03", Image="", EventContent="카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"+"카드로 첫 결제시, 10,000원 캐시백!"}
            };

            
        }

    }


}
