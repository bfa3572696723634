/*
 * Drives the main screen after login. GetData reads the saved membership number, loads the
 * customer and finds their store, first by join store code and then by company code. From that
 * store it fills the banner links, the stamp button label, the event cards, the first notice and
 * the point score. Results are published through change-notifying properties and also written to
 * Constants.LoginCustomer and Constants.LoginPointScore. Commands open pages or pop-ups: the stamp
 * button routes by the label GetData chose, and the URL commands log a click before opening the
 * browser. A missing membership number, no matching store, or any exception in GetData replaces
 * the main page with the login page.
 */
using MemberShip.Data;
using MemberShip.Extensions;
using MemberShip.Popups;
using MemberShip.Util;
using MemberShip.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    /// <summary>
    /// Shares state with the rest of the app through Constants.LoginCustomer and
    /// Constants.LoginPointScore, which GetData and GetPointScore overwrite on each load.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        Customer customer;
        public Customer Customer
        {
            get => customer;
            set
            {
                customer = value;
                OnPropertyChanged(nameof(Customer));
            }
        }

        PointScore pointScore;
        public PointScore PointScore
        {
            get => pointScore;
            set
            {
                pointScore = value;
                OnPropertyChanged(nameof(PointScore));
            }
        }

        /// <summary>
        /// Event_Visible and EventTitle_Visible are always assigned as an opposite pair, so either
        /// the event cards or the title fallback shows; both start as false until GetData runs.
        /// </summary>
        bool event_Visible;
        public bool Event_Visible
        {
            get => event_Visible;
            set
            {
                event_Visible = value;
                OnPropertyChanged(nameof(Event_Visible));
            }
        }

        bool eventTitle_Visible;
        public bool EventTitle_Visible
        {
            get => eventTitle_Visible;
            set
            {
                eventTitle_Visible = value;
                OnPropertyChanged(nameof(EventTitle_Visible));
            }
        }

        Banner banner_Set;
        public Banner Banner_Set
        {
            get => banner_Set;
            set
            {
                banner_Set = value;
                OnPropertyChanged(nameof(Banner_Set));
            }
        }

        /// <summary>
        /// Serves both as the button text and as the routing key matched by OnBuyStamp, so the
        /// strings assigned in GetData and compared in OnBuyStamp must stay identical.
        /// </summary>
        string btnEvent_NM;
        public string BtnEvent_NM
        {
            get => btnEvent_NM;
            set
            {
                btnEvent_NM = value;
                OnPropertyChanged(nameof(BtnEvent_NM));
            }
        }

        EventData mainEvent;
        public EventData MainEvent
        {
            get => mainEvent;
            set
            {
                mainEvent = value;
                OnPropertyChanged(nameof(MainEvent));
            }
        }

        BoardData mainNotice;
        public BoardData MainNotice
        {
            get => mainNotice;
            set
            {
                mainNotice = value;
                OnPropertyChanged(nameof(MainNotice));
            }
        }

        /// <summary>
        /// Holds only events whose date range includes today and that have at least one image; see
        /// GetEvent_CardViews.
        /// </summary>
        List<Event_CardView> _Event_CardViews;
        public List<Event_CardView> Event_CardViews
        {
            get => _Event_CardViews;
            set
            {
                _Event_CardViews = value;
                OnPropertyChanged(nameof(Event_CardViews));
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new Command instance bound to the private
        /// handler below.
        /// </summary>
        public ICommand MemberShipCommand => new Command(ShowMemberShip);

        public ICommand PointBarcodeCommand => new Command(ShowPointBarcode);

        public ICommand PointAccumulateCommand => new Command(ShowPoint);

        public ICommand ShopCommand => new Command(ShowShop);

        public ICommand MyPageCommand => new Command(OnMyPage);

        public ICommand EventListCommand => new Command(OnEventList);

        public ICommand EventDetailCommand => new Command(OnEventDetailList);


        public ICommand DeliveryReceiptListCommand => new Command(OnDeliveryReceiptList);

        public ICommand NoticeListCommand => new Command(OnNoticeList);

        public ICommand NoticeDetailCommand => new Command(OnNoticeDetailList);

        public ICommand BuyStampCommand => new Command(OnBuyStamp);

        /// <summary>
        /// The command parameter is the URL to open; it must be an absolute URI or the Uri
        /// constructor in the handler throws.
        /// </summary>
        public ICommand KakaoChannelURLCommand => new Command<string>(OnKakaoChannelURL);

        public ICommand BlogURLCommand => new Command<string>(OnBlogURL);
        /// <summary>
        /// Only ever set, to true, when the loaded customer has an empty MSHP_NO; nothing in this
        /// class resets it.
        /// </summary>
        public bool _isSyncServer = false;
        public bool IsSyncServer
        {
            get => _isSyncServer;
            set
            {
                _isSyncServer = value;
                OnPropertyChanged(nameof(IsSyncServer));
            }
        }


        public MainViewModel()
        {

        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; every failure
        /// is handled by the catch at the end, which falls back to the login page.
        /// </summary>
        public async void GetData()
        {
            try
            {



                // Without a saved membership number there is no customer to load, so the user is
                // sent to log in and nothing else runs.
                if (String.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }

                string MshpNo = Preferences.Get("MshpNo", "");
                string LoginId = Preferences.Get("LoginId", "");


                // If the search returns no customer, FirstOrDefault yields null, the assignment
                // below throws, and the catch sends the user to the login page.
                Constants.LoginCustomer = Helper.GetCustomerSearch(MshpNo).FirstOrDefault();
                Constants.LoginCustomer.mem_id = LoginId;


                // Normalizes the SMS consent text into "1" or "0" before the customer is saved
                // back at the end; any other value is left unchanged.
                if (Constants.LoginCustomer.SMS_RCV_YN == "수신")
                {
                    Constants.LoginCustomer.SMS_RCV_YN = "1";
                }
                else if (Constants.LoginCustomer.SMS_RCV_YN == "거부" || Constants.LoginCustomer.SMS_RCV_YN == "미수신")
                {
                    Constants.LoginCustomer.SMS_RCV_YN = "0";
                }


                // Records whether either store lookup succeeded; without a store the user cannot
                // continue past the alert below.
                bool bStoreSearchCheck = false;
                var tmpStores = Helper.GetMasterStore();
                var banner = new Banner();
                string stampKBN = string.Empty;

                // Primary lookup: the store whose code equals the customer's join store code.
                var tmpStore = (tmpStores.Where(c => c.store_code == Constants.LoginCustomer.JOIN_STR_ORG_CD).FirstOrDefault());
                if (tmpStore != null)
                {
                    Constants.LoginCustomer.Std_CompanyNM = tmpStore.company_nm;
                    Constants.LoginCustomer.Std_StoreNM = tmpStore.store_name;
                    stampKBN = tmpStore.StampKBN;

                    // Each link is shown only when its URL is non-empty, so a store without a blog
                    // or channel hides that banner entry.
                    if (string.IsNullOrEmpty(tmpStore.BlogURL))
                        banner.BlogURL_Visible = false;
                    else
                        banner.BlogURL_Visible = true;

                    if (string.IsNullOrEmpty(tmpStore.KakaoChannelURL))
                        banner.KakaoChannelURL_Visible = false;
                    else
                        banner.KakaoChannelURL_Visible = true;

                    banner.BlogURL = tmpStore.BlogURL;
                    banner.KakaoChannelURL = tmpStore.KakaoChannelURL;
                    bStoreSearchCheck = true;
                }
                else
                {
                    // Fallback lookup by company code; it also overwrites JOIN_STR_ORG_CD with the
                    // found store's code, so the event, notice and customer-save calls below use
                    // that store.
                    var tmpStore2 = (tmpStores.Where(c => c.company_code == Constants.LoginCustomer.COM_CD).FirstOrDefault());
                    if (tmpStore2 != null)
                    {
                        Constants.LoginCustomer.Std_CompanyNM = tmpStore2.company_nm;
                        Constants.LoginCustomer.Std_StoreNM = tmpStore2.store_name;
                        Constants.LoginCustomer.JOIN_STR_ORG_CD = tmpStore2.store_code;
                        stampKBN = tmpStore2.StampKBN;

                        if (string.IsNullOrEmpty(tmpStore2.BlogURL))
                            banner.BlogURL_Visible = false;
                        else
                            banner.BlogURL_Visible = true;

                        if (string.IsNullOrEmpty(tmpStore2.KakaoChannelURL))
                            banner.KakaoChannelURL_Visible = false;
                        else
                            banner.KakaoChannelURL_Visible = true;

                        banner.BlogURL = tmpStore2.BlogURL;
                        banner.KakaoChannelURL = tmpStore2.KakaoChannelURL;
                        bStoreSearchCheck = true;
                    }
                }
                // Assigned even when no store was found, in which case the banner is a default
                // instance shown behind the error alert.
                Banner_Set = banner;

                // StampKBN "Buy" and "Coffee" get their own labels; any other value, including the
                // empty default when no store matched, gets the generic event label that
                // OnBuyStamp routes to the event list.
                if (stampKBN == "Buy")
                {
                    BtnEvent_NM = "행사정복";
                }
                else if (stampKBN == "Coffee")
                {
                    BtnEvent_NM = "커피스탬프";
                }
                else
                {
                    BtnEvent_NM = "이벤트";
                }


                // No usable store: show the error, then replace the main page with the login page.
                if (!bStoreSearchCheck)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("오류", "사용가능한 점포가 없습니다.", "Ok");
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }
                else
                {
                    Customer = Constants.LoginCustomer;

                    // The flag is set by CallPOP while its pop-up loop runs, so a repeated GetData
                    // does not start a second set of pop-ups while the flag is still set.
                    if (!bPOP_UP)
                        await Task.Run(() => CallPOP());

                    if (string.IsNullOrEmpty(Customer.MSHP_NO))
                    {
                        IsSyncServer = true;
                    }

                    // Not awaited: PointScore is filled in later when the background fetch
                    // completes, while GetData carries on.
                    GetPointScore();
                    // Cleared first so a previous load's event or notice does not linger when the
                    // new lookups return nothing.
                    MainEvent = null;
                    MainNotice = null;

                    ResponseData<EventData> eventData = Helper.GetEventData(Customer.JOIN_STR_ORG_CD);

                    // A response counts as usable only when it exists, its status is not the
                    // string "false" and it carries data. MainEvent is the first event even if
                    // GetEvent_CardViews filters it out of the cards.
                    if (eventData != null && eventData.status != "false" &&
                        eventData.data.Any())
                    {
                        GetEvent_CardViews(eventData.data.ToObservableCollection<EventData>());
                        MainEvent = eventData.data.First();
                    }
                    else
                    {
                        Event_Visible = false;
                        EventTitle_Visible = true;
                    }

                    var noticeDatas = Helper.GetNoticeData(Customer.JOIN_STR_ORG_CD);
                    if (noticeDatas != null && noticeDatas.Any())
                    {
                        MainNotice = noticeDatas.First();
                    }

                    // Saves the customer back with the normalized SMS flag and, if the fallback
                    // lookup ran, the replaced join store code.
                    Helper.CustomerEditByMobile(Constants.LoginCustomer);
                }
            }
            catch
            {
                // Any exception above, such as a null customer or store list, ends on the login
                // page.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }

        /// <summary>
        /// Builds the image cards for events running today, sizes each card's image to the screen
        /// width, and sets the visibility pair from the card count.
        /// </summary>
        void GetEvent_CardViews(System.Collections.ObjectModel.ObservableCollection<EventData> eventDatas)
        {
            List<Event_CardView> list = new List<Event_CardView>();
            try
            {
                for (int i = 0; i < eventDatas.Count; i++)
                {
                    // Removing "/" and "-" turns a yyyy/MM/dd or yyyy-MM-dd date into an
                    // eight-digit integer, so numeric comparison with today's yyyyMMdd matches
                    // calendar order.
                    int start_date = Function_Util.ConvertInt(eventDatas[i].start_date.Replace("/", "").Replace("-", "")); //이벤트 시작날짜
                    int end_date = Function_Util.ConvertInt(eventDatas[i].end_date.Replace("/", "").Replace("-", "")); //이벤트 종료날짜
                    int now_date = Function_Util.ConvertInt(DateTime.Now.ToString("yyyyMMdd"));
                    // Start and end dates are inclusive. Events without images are skipped even
                    // when they are in range.
                    if (now_date >= start_date && now_date <= end_date && eventDatas[i].Event_Img_lists != null && eventDatas[i].Event_Img_lists.Count > 0)
                    {
                        // Scales the height by screen width over image width. Example: a 720×1440
                        // image on a 360-wide screen gives (360 / 720) × 1440 = 720. A zero width
                        // is guarded here to avoid dividing by zero.
                        if (Function_Util.ConvertDouble(eventDatas[i].Event_Img_lists[0].ImgWidth) != 0 &&
                            App.ScreenWidth != 0)
                        {
                            double img_width = Function_Util.ConvertDouble(eventDatas[i].Event_Img_lists[0].ImgWidth);
                            double img_height = Function_Util.ConvertDouble(eventDatas[i].Event_Img_lists[0].ImgHeight);
                            double screen_Width = Function_Util.ConvertDouble(App.ScreenWidth.ToString());
                            double resizedHeight = (screen_Width / img_width) * img_height;
                            eventDatas[i].Event_Img_lists[0].ImgReSizeHeight = resizedHeight.ToString();
                        }
                        else
                        {
                            // Without a usable width, the original height string is kept as the
                            // resized height.
                            eventDatas[i].Event_Img_lists[0].ImgReSizeHeight = eventDatas[i].Event_Img_lists[0].ImgHeight;
                        }
                        // ImgOrderNum is the 1-based position among accepted cards. All_Count is
                        // provisional here and corrected after the loop.
                        list.Add(new Event_CardView
                        {
                            eventData = eventDatas[i],
                            ImgHeight = eventDatas[i].Event_Img_lists[0].ImgHeight,
                            ImgWidth = eventDatas[i].Event_Img_lists[0].ImgWidth,
                            ImgReSizeHeight = eventDatas[i].Event_Img_lists[0].ImgReSizeHeight,
                            ImgUrl = eventDatas[i].Event_Img_lists[0].ImgUrl,
                            All_Count = list.Count + 1,
                            ImgOrderNum = list.Count + 1
                        });
                    }
                }
                // With three accepted cards, the loop leaves All_Count as 1, 2 and 3; this pass
                // sets all of them to 3.
                list.ForEach(e => { e.All_Count = list.Count; });
                if (list.Count == 0)
                {
                     Event_Visible = false;
                    EventTitle_Visible = true;
                }
                else
                {
                     Event_Visible = true;
                    EventTitle_Visible = false;
                }
            }
            catch
            {
                // On an exception the cards added before it are still assigned below, but the
                // title fallback is shown instead of them.
                Event_Visible = false;
                EventTitle_Visible = true;
            }
            Event_CardViews = list;
        }

        bool bPOP_UP = false;
        /// <summary>
        /// Shows the customer's event pop-ups one at a time, awaiting each pop-up's close result
        /// before pushing the next.
        /// </summary>
        async void CallPOP()
        {
            bPOP_UP = true;
            List<DTO_EventPOP> _EventPOPs = Helper.GetEvent_POP_UP_List(Constants.LoginCustomer);
            if (_EventPOPs != null)
            {
                for (int i = 0; i < _EventPOPs.Count; i++)
                {
                    // Entries without an EventSeq are skipped and no pop-up is shown for them.
                    if (!string.IsNullOrEmpty(_EventPOPs[i].EventSeq))
                    {
                        var eventPopup = new EventPopup(_EventPOPs[i]);
                        await PopupNavigation.Instance.PushAsync(eventPopup);
                        var result = await eventPopup.PopupClosedTask;
                        // A close result of true with the text "break" stops the loop, so the
                        // remaining pop-ups are not shown.
                        if (result.Item1)
                        {
                            if (!string.IsNullOrEmpty(result.Item2) && result.Item2 == "break")
                            {
                                break;
                            }

                        }
                    }
                }
            }
            // Cleared after the loop, which lets a later GetData show the pop-ups again.
            bPOP_UP = false;
        }

        private async void ShowMemberShip()
        {
            // Created on every tap; when not pushed, it serves only for the type comparison below.
            var qrcodePopup = new PointQrcodePopup();

            var curNavigation = App.Current.MainPage.Navigation;
            if (curNavigation.NavigationStack.Last() == null)
            {
                await curNavigation.PushPopupAsync(qrcodePopup);
            }
            else
            {
                // Pushes the QR pop-up only when the pop-up on top is not already the same type, so
                // repeated taps do not stack copies.
                if (PopupNavigation.Instance.PopupStack.LastOrDefault()?.GetType() != qrcodePopup.GetType())
                {
                    await curNavigation.PushPopupAsync(qrcodePopup);
                }
            }
        }

        private void ShowPointBarcode()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new PointBarcodePage(), false);
        }

        private void ShowPoint()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new PointPage(), false);
        }

        private void ShowShop()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new CuponList(), false);
        }

        void OnMyPage()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new MyPage(), false);
        }

        void OnEventList()
        {
            var eventListPage = new EventListPage();
            if (eventListPage != null)
            {
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, eventListPage, false);
                return;
            }
            Application.Current.MainPage.DisplayAlert("결과없음", "등록된 이벤트가 없습니다.", "Ok");
        }

        void OnEventDetailList()
        {

            // Without a loaded MainEvent there is nothing to open, so an alert shows instead of
            // the detail page.
            if (MainEvent == null)
            {
                Application.Current.MainPage.DisplayAlert("결과없음", "등록된 이벤트가 없습니다.", "Ok");
            }
            else
            {
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new EventDetailPage(MainEvent), false);
            }
        }

        void OnDeliveryReceiptList()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new DeliveryReceiptListPage(), false);
        }

        /// <summary>
        /// Fetches the score on a thread-pool thread, then publishes it to the binding and to
        /// Constants.LoginPointScore. Exceptions here are not caught by GetData's catch, because
        /// GetData does not await this method.
        /// </summary>
        private async void GetPointScore()
        {
            PointScore = await Task.Run(() => Helper.GetPointScore());
            Constants.LoginPointScore = PointScore;
        }

        private void OnNoticeList()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new NoticePage(false), true);
        }

        /// <summary>
        /// Differs from OnNoticeList only in the flag passed to NoticePage.
        /// </summary>
        private void OnNoticeDetailList()
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new NoticePage(true), true);
        }

        /// <summary>
        /// Routes by the label that GetData set from the store's StampKBN. An empty label or the
        /// generic label opens the event list.
        /// </summary>
        void OnBuyStamp()
        {

            if (string.IsNullOrEmpty(BtnEvent_NM))
            {
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new EventListPage(), true);
            }
            else
            {
                if (BtnEvent_NM == "행사정복")
                {
                    NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new BuyStamp(), true);
                }
                else if (BtnEvent_NM == "커피스탬프")
                {
                    NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new CoffeeStamp(), true);
                }
                else
                {
                    NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new EventListPage(), true);
                }
            }
        }

        /// <summary>
        /// The click-history insert is wrapped so that a logging failure, including a null
        /// LoginCustomer, does not stop the browser from opening.
        /// </summary>
        private async void OnKakaoChannelURL(string url)
        {
            try
            {
                Helper.Insert_MenuClick_History(new DTO_MenuClick_History
                {
                    PageNM_Eng = "KakaoChannel",
                    PageNM_Kor = "카카오채널",
                    TempValue1 = Constants.LoginCustomer.JOIN_STR_ORG_CD,
                });
            }
            catch (Exception ex)
            { }
            // A null or relative url throws in the Uri constructor, before OpenBrowser's own catch
            // can handle it.
            await OpenBrowser(new Uri(url));
        }

        private async void OnBlogURL(string url)
        {
            try
            {
                Helper.Insert_MenuClick_History(new DTO_MenuClick_History
                {
                    PageNM_Eng = "Blog",
                    PageNM_Kor = "블로그",
                    TempValue1 = Constants.LoginCustomer.JOIN_STR_ORG_CD,
                });
            }
            catch (Exception ex)
            { }
            await OpenBrowser(new Uri(url));
        }

        /// <summary>
        /// Opens the URI in the platform's preferred browser mode. Any exception from the launch is
        /// swallowed, so callers see no failure when no browser can open it.
        /// </summary>
        public async Task OpenBrowser(Uri uri)
        {
            try
            {
                await Xamarin.Essentials.Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                // An unexpected error occured. No browser may be installed on the device.
            }
        }

    }
}
