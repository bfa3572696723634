/*
 * Starts the app by registering either the mock or the remote member store with the dependency
 * service, then reading the saved user name and month-year string from the application properties.
 * When the saved month-year equals the current one, login is skipped and the main page opens with
 * add-member permission derived from the user name. Otherwise a login page is shown inside a
 * navigation page. OnSleep writes both values back so the next start can compare them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Membership.Services;
using Membership.Views;
using Membership.Views.Forms;

namespace Membership
{
    public partial class App : Application
    {
        private const string loginDateStringKey = "loginDateString";
        private const string loginUserStringKey = "loginUserString";

        private bool skipLogin;
        private string currentMonthYear = "";

        public static bool IsUserLoggedIn { get; set; }
        public static bool CanAddMemberPermission { get; set; }

        public string LoginDateString { get; set; }
        public string LoginUserString { get; set; }

        public static string BaseImageUrl { get; } = "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/";

        // AZURE_BACKEND_URL, when set, points the member store at another backend.
        public static string AzureBackendUrl = Environment.GetEnvironmentVariable("AZURE_BACKEND_URL") ?? (
            DeviceInfo.Platform == DevicePlatform.Android ? "http://10.0.2.2:5000" : "http://localhost:5000");

        /// <summary>
        /// Must be set before the App constructor runs, because the store is registered only there.
        /// </summary>
        public static bool UseMockDataStore = false;

        public App()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            InitializeComponent();

            if (UseMockDataStore)
                DependencyService.Register<MockDataStore>();
            else
                DependencyService.Register<AzureDataStore>();

            if (Properties.ContainsKey(loginUserStringKey))
            {
                LoginUserString = (string)Properties[loginUserStringKey];
            }

            if (Properties.ContainsKey(loginDateStringKey))
            {
                LoginDateString = (string)Properties[loginDateStringKey];
                if (!string.IsNullOrEmpty(LoginDateString))
                {
                    // The key is the month without padding followed by the year with no separator,
                    // so month 3 gives "3" then the four-digit year; it must match how the saved
                    // string was built.
                    string month = DateTime.Now.Month.ToString();
                    string year = DateTime.Now.Year.ToString();
                    currentMonthYear = month + year;
                    if (LoginDateString == currentMonthYear)
                    {
                        skipLogin = true;
                    }
                }
            }

            if (skipLogin)
            {
                IsUserLoggedIn = true;
                // Permission comes from the saved user name alone, since no login form is shown on
                // this path.
                CanAddMemberPermission = validateCanAddMemberPermission(LoginUserString);
                MainPage = new MainPage();
                return;
            }

            MainPage = new NavigationPage(new SimpleLoginPage());
        }

        private bool validateCanAddMemberPermission(string userName)
        {
            // Null or names shorter than four characters get no permission, which also keeps
            // Substring from throwing.
            if (userName == null || userName.Length < 4)
                return false;
            string prefix = userName.Substring(0, 4);
            return prefix == "ZNdm" || prefix == "disc";
        }

        protected override void OnStart()
        {
            if (Properties.ContainsKey(loginDateStringKey))
            {
                LoginDateString = (string)Properties[loginDateStringKey];
            }
        }

        protected override void OnSleep()
        {
            // Null values are stored as they are, so a later start finds an empty date and shows
            // the login page.
            Properties[loginDateStringKey] = LoginDateString;
            Properties[loginUserStringKey] = LoginUserString;
        }

        protected override void OnResume()
        {
        }
    }
}
