/*
 * Backs the account menu: it shows the logged-in customer and point totals taken from static
 * Constants, and it opens the sub-pages. Every navigation command except logout first awaits
 * CheckJoinStatus, which looks up the saved login id on the server. If that account no longer
 * resolves, it resets the app to the login page and wipes stored preferences instead of
 * navigating. Logout clears the server push token and local preferences unconditionally.
 */
using Corcav.Behaviors;
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class MyPagePageModel : BaseViewModel
    {
        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }
        private Customer customer;

        public PointScore PointScore
        {
            get { return pointScore; }
            set
            {
                pointScore = value;
                OnPropertyChanged("PointScore");
            }
        }
        private PointScore pointScore;

        public MyPagePageModel()
        {
            // Copies the references from Constants once, so reassigning Constants.LoginCustomer
            // later does not update this page.
            Customer = Constants.LoginCustomer;
            PointScore = Constants.LoginPointScore;
        }

        public ICommand ModifyMyInfoCommand
        {
            get
            {
                return new Command(OnModifyMyInfo);
            }
        }

        public ICommand PointListCommand
        {
            get
            {
                return new Command(OnPointList);
            }
        }

        public ICommand DeliveryListCommand
        {
            get
            {
                return new Command(OnDeliveryList);
            }
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                return new Command(OnChangePassword);
            }
        }

        public ICommand QuestionCommand
        {
            get
            {
                return new Command(OnQuestionCommand);
            }
        }

        public ICommand FaqCommand => new Command(OnFaqCommand);

        public ICommand NoticeCommand => new Command(OnNoticeCommand);

        public ICommand EventCommand => new Command(OnEventCommand);

        public ICommand LogoutCommand => new Command(OnLogoutCommand);

        /// <summary>
        /// Returns true when no LoginId is stored at all, so only a stored id that fails the lookup
        /// blocks navigation; on failure the root page is replaced before preferences are cleared,
        /// and false tells the caller not to push.
        /// </summary>
        private async Task<bool> CheckJoinStatus()
        {
            if (Preferences.ContainsKey("LoginId"))
            {
                Customer oCustomer = Helper.LoginIdSearchByMobile(Preferences.Get("LoginId", ""));
                if (oCustomer == null || oCustomer.status != "success")
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage())
                    {
                        BarBackgroundColor = Color.FromHex("#ffffff"),
                        BarTextColor = Color.Black
                    };
                    if (Preferences.ContainsKey("MshpNo"))
                    {
                        Preferences.Set("MshpNo", "");
                    }
                    if (Preferences.ContainsKey("LoginId"))
                    {
                        Preferences.Set("LoginId", "");
                    }
                    if (Preferences.ContainsKey("COM_CD"))
                    {
                        Preferences.Set("COM_CD", "");
                    }
                    // Clear removes every stored key, including keys not blanked above.
                    Preferences.Clear();
                    return false;
                }
            }
            return true;
        }

        async void OnModifyMyInfo()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                ChangeMyInfoPage page = new ChangeMyInfoPage();
                // The push is not awaited, so the handler returns as soon as navigation starts.
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnPointList()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                PointPage page = new PointPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnDeliveryList()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                DeliveryReceiptListPage page = new DeliveryReceiptListPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnChangePassword()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                ChangePasswordPage page = new ChangePasswordPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnQuestionCommand()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                QuestionPage page = new QuestionPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnNoticeCommand()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                NoticePage page = new NoticePage(false);
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnEventCommand()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                EventListPage page = new EventListPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        async void OnFaqCommand()
        {
            var check = await CheckJoinStatus();
            if (check)
            {
                FaqPage page = new FaqPage();
                NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
            }
        }

        /// <summary>
        /// Skips CheckJoinStatus. It sends an empty push token for this mem_id to the server,
        /// clears local state, and replaces the navigation root so that no menu page stays on the
        /// stack.
        /// </summary>
        void OnLogoutCommand()
        {
            Helper.Update_push_token(Customer.mem_id, "");

            Preferences.Set("MshpNo", "");
            Preferences.Set("LoginId", "");
            Preferences.Set("COM_CD", "");
            Preferences.Clear();

            Application.Current.MainPage = new NavigationPage(new LoginPage())
            {
                BarBackgroundColor = Color.FromHex("#ffffff"),
                BarTextColor = Color.Black
            };
        }

    }
}
