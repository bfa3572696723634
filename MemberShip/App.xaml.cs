/*
 * Decides at start and on resume whether the app shows the login page or the main page, based on
 * the stored "MshpNo" and "LoginId" preferences and the customer data fetched through Helper.
 * OnStart first wires the Firebase push handlers, then builds Constants.LoginCustomer and picks
 * MainPage; the handlers run later and reuse the same preferences and MainPage. A refreshed token
 * is kept in Constants.FirebaseToken and sent to the server now if a user is stored, or on a later
 * resume. Both OnStart and OnResume end with a forced-update check, and the static IsSleep flag
 * follows the app's lifecycle.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MemberShip.Data;
using MemberShip.Views;
using Plugin.FirebasePushNotification;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using System.Diagnostics;

namespace MemberShip
{
    public partial class App : Xamarin.Forms.Application
    {

        public static int ScreenHeight { get; set; }

        public static int ScreenWidth { get; set; }

        public App()
        {
            InitializeComponent();
        }

        protected override void OnStart()
        {
            IsSleep = false;
            try
            {
                CrossFirebasePushNotification.Current.Subscribe("general");

                // Only payloads carrying "Seq" are handled. With no stored membership number the
                // app falls back to the login page. Otherwise the alarm is marked read, then a
                // "cupon" click_action pushes CuponList onto the current navigation stack. A
                // payload without a "click_action" key throws at the indexer. The empty catch
                // swallows it, so the read update has already run but no page is pushed.
                CrossFirebasePushNotification.Current.OnNotificationOpened +=  (s, p) =>
                {
                    if (p.Data.ContainsKey("Seq"))
                    {
                        string memId = Preferences.Get("LoginId", "");
                        try
                        {
                            if (string.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
                            {
                                MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                                return;
                            }

                            if (p.Data["Seq"] != null && !string.IsNullOrEmpty(p.Data["Seq"].ToString()))
                            {
                                Helper.Update_AlarmReadKBN(memId, "0", p.Data["Seq"].ToString());
                            }

                            if (p.Data["click_action"] != null && !string.IsNullOrEmpty(p.Data["click_action"].ToString()) && p.Data["click_action"].ToString() == "cupon")
                            {
                                MainPage.Navigation.PushAsync(new CuponList());
                            }
                        }
                        catch
                        {

                        }
                    }
                };
                CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
                {
                    

                    if (!string.IsNullOrEmpty(p.Identifier))
                    {
                        foreach (var data in p.Data)
                        {
                        }

                    }
                };
                CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
                {
                };
                // The token is stored globally before sending, so OnResume can send it later if no
                // user was logged in at refresh time.
                CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
                {
                    string refreshedToken = p.Token;
                    Constants.FirebaseToken = refreshedToken;
                    SendRegistrationIdToServer(refreshedToken);
                };
                // A missing key and an empty value both lead to the login page. They are checked
                // separately because a logout can leave the key present but empty.
                if (Preferences.ContainsKey("MshpNo"))
                {
                    if (string.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
                    {
                        MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                    }
                    else
                    {
                        string UserSeq = Preferences.Get("MshpNo", "");
                        string LoginID = Preferences.Get("LoginId", "");

                        // If the search returns no customer, FirstOrDefault yields null and the
                        // next line throws. The outer catch then wipes the stored login and shows
                        // the login page.
                        Constants.LoginCustomer = Helper.GetCustomerSearch(UserSeq).FirstOrDefault();
                        Constants.LoginCustomer.mem_id = LoginID;

                        ObservableCollection<MasterStoreModel> mList = Helper.GetMasterStore();

                        // Store names come from the store matching the join store code. If none
                        // matches, the first store of the customer's company is used, and its code
                        // replaces JOIN_STR_ORG_CD. If neither matches, the names are left as
                        // returned.
                        MasterStoreModel mStore = mList.Where(c => c.store_code == Constants.LoginCustomer.JOIN_STR_ORG_CD).FirstOrDefault();
                        if (mStore != null)
                        {
                            Constants.LoginCustomer.Std_CompanyNM = mStore.company_nm;
                            Constants.LoginCustomer.Std_StoreNM = mStore.store_name;
                        }
                        else
                        {
                            MasterStoreModel mCStore = mList.Where(c => c.company_code == Constants.LoginCustomer.COM_CD).FirstOrDefault();
                            if (mCStore != null)
                            {
                                Constants.LoginCustomer.Std_CompanyNM = mCStore.company_nm;
                                Constants.LoginCustomer.Std_StoreNM = mCStore.store_name;
                                Constants.LoginCustomer.JOIN_STR_ORG_CD = mCStore.store_code;
                            }
                        }

                        // UserSeq is already known to be non-empty here, so this branch is taken
                        // only when LoginId is missing or empty.
                        if (string.IsNullOrEmpty(UserSeq) || string.IsNullOrEmpty(LoginID))
                        {
                            MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                        }
                        else
                        {
                            try
                            {
                                // MainPage is assigned before the update check because that check
                                // shows its alert through Application.Current.MainPage.
                                MainPage = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                                AppUpdateCheck(LoginID);
                            }
                            catch (Exception ex)
                            {
                                //에러 관리
                            }
                        }
                    }

                }
                else
                {
                    MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                }
            }
            catch (Exception ex)
            {
                // Any failure while setting up or restoring the session counts as a logout. The
                // stored ids and every other preference are cleared, so the next start also begins
                // at the login page.
                if (Preferences.ContainsKey("MshpNo"))
                {
                    Preferences.Set("MshpNo", "");
                }
                if (Preferences.ContainsKey("LoginId"))
                {
                    Preferences.Set("LoginId", "");
                }

                Preferences.Clear();

                MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
            }
        }

        /// <summary>
        /// Tokens are sent only when both ids are stored and non-empty. For example, a refresh on
        /// the login screen is only kept in Constants.FirebaseToken until a later resume sends it.
        /// </summary>
        private void SendRegistrationIdToServer(string refreshedToken)
        {
            if (Preferences.ContainsKey("LoginId") && Preferences.ContainsKey("MshpNo"))
            {
                string mem_id = Preferences.Get("LoginId", "");
                string MshpNo = Preferences.Get("MshpNo", "");
                if (!string.IsNullOrEmpty(mem_id) && !string.IsNullOrEmpty(MshpNo))
                {
                    Helper.Update_push_token(mem_id, refreshedToken);
                    Trace.WriteLine("##### Refreshed token");
                }
            }
        }

        public static MemberShip.Data.Customer m_Regist_Customer = null;
        /// <summary>
        /// Starts true, then OnStart and OnResume set it false and OnSleep sets it back to true.
        /// </summary>
        public static Boolean IsSleep { get; set; } = true;

        protected override void OnSleep()
        {
            
            IsSleep = true;            
        }

        public readonly static string COM_CD = "99";

#region

        /// <summary>
        /// On resume the stored login is checked against the server again. A null customer or any
        /// status other than "success" returns the user to the login page.
        /// </summary>
        protected override void OnResume()
        {
            IsSleep = false;

            string LoginID = string.Empty;

            // The literal "Token" is handled the same as an empty value: in both cases the
            // plugin's current token is read again.
            if (string.IsNullOrEmpty(Constants.FirebaseToken) || Constants.FirebaseToken == "Token")
            {
                Constants.FirebaseToken = CrossFirebasePushNotification.Current.Token;
            }

            if (Preferences.ContainsKey("MshpNo"))
            {
                string UserSeq = Preferences.Get("MshpNo", "");

                LoginID = Preferences.Get("LoginId", "");

                if (string.IsNullOrEmpty(UserSeq) || string.IsNullOrEmpty(LoginID))
                {
                    MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                }
                else
                {
                    //다른 로그인ID로 접속하는 경우 로그아웃 관리
                    Customer customer = Helper.LoginIdSearchByMobile(LoginID);

                    if (customer == null || customer.status != "success")
                    {
                        MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                    }
                    else
                    {
                        // A still-unset token is not pushed to the server.
                        if (Constants.FirebaseToken != "Token")
                        {
                            
                            Helper.Update_push_token(LoginID, Constants.FirebaseToken);
                        }
                    }
                }
            }
            else
            {
                try
                {
                    // With no stored membership number, the sign-up and account-recovery pages
                    // stay open and every other top page is replaced by the login page.
                    Page topPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                    // A top page with a null Title counts as any other page.
                    if (topPage != null && topPage.Title != "회원가입" && topPage.Title != "아이디/비번찿기"
                           && !(topPage.Title ?? "").Contains("회원가입") && !(topPage.Title ?? "").Contains("기타정보"))
                    {
                        MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                    }
                }
                catch (Exception ex)
                {
                    // The alert is raised on the page that is about to be replaced and is not
                    // awaited; the login page is assigned right after.
                    MessageBox("6", "6" + ex.ToString()+ " , " + LoginID, "cancel");
                    MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = Color.FromHex("#ffffff"), BarTextColor = Color.Black };
                }
            }

            // This runs on every resume path. When no membership is stored, LoginID is still empty
            // and the version is requested with an empty id.
            AppUpdateCheck(LoginID);
        }

        /// <summary>
        /// An update is forced only when the server returns Must_Update exactly "Y" and its version
        /// is higher than the installed one. A malformed version string makes Version throw, and
        /// the empty catch then skips the check silently.
        /// </summary>
        private void AppUpdateCheck(string LoginId)
        {
            try
            {
                var AppVersion = Helper.GetAppVersion(LoginId);

                
                if (AppVersion != null && AppVersion.Must_Update == "Y")
                {
                    var WebVer = AppVersion.Version;
                    var AppVer = CrossDeviceInfo.Current.AppVersion.ToString();

                    // Versions compare part by part, so "2.0" is above "1.10" and "1.10" above
                    // "1.9".
                    if (new Version(WebVer) > new Version(AppVer))
                    {
                        // The alert and store launch are queued on the main thread, so this method
                        // returns before the user closes the alert. The store URL is opened only
                        // after the alert is dismissed.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            //강제업데이트
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("업데이트", "새로운 버전으로 업데이트 해주세요!", "닫기");

                            var uri = AppVersion.AppStore_URL;                            
                            // Both platform branches open the same AppStore_URL. On any other
                            // platform nothing is opened after the alert.
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                if (await Launcher.CanOpenAsync(uri))
                                {
                                    await Launcher.OpenAsync(uri);
                                }
                            }
                            else if (Device.RuntimePlatform == Device.Android)
                            {
                                if (await Launcher.CanOpenAsync(uri))
                                {
                                    await Launcher.OpenAsync(uri);
                                }
                            }
                        });
                    }
                }
            }
            catch
            {
            }

        }
        #endregion


        /// <summary>
        /// DisplayAlert is not awaited, so only exceptions thrown synchronously, such as a null
        /// MainPage, reach the empty catch.
        /// </summary>
        private void MessageBox(string title, string msg, string cancel)
        {
            try
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(title, msg, cancel);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows a dark snack bar with white text for five seconds on the current main page. As an
        /// async void method, any exception it raises is not returned to the caller.
        /// </summary>
        private async void SnackBackMessage(string message)
        {
            string backcolor = "#262626";

            SnackBarOptions sOption = new SnackBarOptions
            {
                MessageOptions = new MessageOptions
                {
                    Foreground = Color.White,
                    Message = message,
                },
                BackgroundColor = Color.FromHex(backcolor),
                Duration = TimeSpan.FromSeconds(5),
            };
            await Xamarin.Forms.Application.Current.MainPage.DisplaySnackBarAsync(sOption);
        }
    }
}
