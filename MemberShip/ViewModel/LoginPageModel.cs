/*
 * Drives the login screen. OnLogin checks the entered ID and password through Helper, fetches the
 * member record for that ID, and then tries to match it against the customer list in up to three
 * passes: by membership number, by joining store code, and by the company code of that store. The
 * first pass that succeeds fills Constants.LoginCustomer, normalizes the SMS consent value and
 * writes the record back with the current push token. On success the ID and membership number go
 * to Preferences and a new main page becomes the app root. The other two commands push the find
 * page and the registration page.
 */
using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Util;
using MemberShip.Views;
using Plugin.FirebasePushNotification;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class LoginPageModel : BaseViewModel
    {
        private LoginInfo _loginInfo;
        private bool _IsBusy;
        public LoginInfo LoginInfo
        {
            get
            {
                return _loginInfo;
            }
            set
            {
                _loginInfo = value;
                OnPropertyChanged("LoginInfo");
            }
        }
        /// <summary>
        /// OnLogin always changes this through Device.BeginInvokeOnMainThread, so the change
        /// notification is raised on the UI thread.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// Each read builds a new Command around the handler; none of the three commands takes a
        /// parameter.
        /// </summary>
        public ICommand LoginCommand
        {
            get { return new Command(OnLogin); }
        }
        public ICommand IdPwSearchCommand
        {
            get { return new Command(OnIdPwSearch); }
        }
        public ICommand MemberJoinCommand
        {
            get { return new Command(OnMemberJoin); }
        }

        /// <summary>
        /// GetModel sets no properties, so the null checks in OnLogin reject fields the view never
        /// filled.
        /// </summary>
        public LoginPageModel()
        {
            LoginInfo = GetModel();
        }

        /// <summary>
        /// Once IsBusy is set, every exit clears it again on the main thread; a new early return
        /// added below must do the same, or the busy state stays on.
        /// </summary>
        async void OnLogin()
        {
            // Only null is rejected here; an empty string passes on to the server check.
            if (LoginInfo.LoginId == null)
            {
                await App.Current.MainPage.DisplayAlert("ID 확인", "ID(핸드폰번호)를 입력하세요", "Ok");
                return;
            }
            if (LoginInfo.LoginPw == null)
            {
                await App.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호를 입력하세요", "Ok");
                return;
            }
            {//token set!!
                Constants.FirebaseToken = CrossFirebasePushNotification.Current.Token;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            // This brief await comes before the Helper calls, which are not awaited and run on the
            // calling thread.
            await Task.Delay(10);
            ResponseData loginCheck = Helper.LoginCheckByMobile(LoginInfo.LoginId, LoginInfo.LoginPw);
            // A status of "false" is the only rejection tested; any other status continues.
            if (loginCheck.status == "false")
            {
                await App.Current.MainPage.DisplayAlert("로그인실패", loginCheck.msg, "Ok");
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                return;
            }
            // The MSHP_NO and JOIN_STR_ORG_CD of this record drive all three matching passes; any
            // status other than "success" stops the login.
            Customer customerMobile = Helper.LoginIdSearchByMobile(LoginInfo.LoginId);
            if (customerMobile.status != "success")
            {
                await App.Current.MainPage.DisplayAlert("회원정보 없음", customerMobile.msg, "Ok");
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                return;
            }
            // The null-conditional ToList turns a null result into null, so a null list and an
            // empty list both lead to the not-registered alert.
            List<Customer> ListCustomer = Helper.GetCustomerSearch(LoginInfo.LoginId)?.ToList();
            if (ListCustomer == null || ListCustomer.Count == 0)
            {
                await App.Current.MainPage.DisplayAlert("회원정보 없음", "가입하지 않은 ID입니다.(좀전에 가입했다면 데이터 연동까지 몇분이 걸리오니 잠시후 시도 해주세요!)", "Ok");
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                return;
            }
            // This flag records whether a pass matched; each later pass runs only while it is
            // still false.
            bool next = false;
            ObservableCollection<MasterStoreModel> masterStoreModels = Helper.GetMasterStore();
            // Pass 1 takes the first customer whose MSHP_NO equals the one from the mobile lookup.
            Customer Compare_MSHP_NO = ListCustomer.Where(c => c.MSHP_NO == customerMobile.MSHP_NO).FirstOrDefault();
            if (Compare_MSHP_NO != null)
            {//MSHP_NO로 검색하면 값이 있을때 => 넥스트
                Constants.LoginCustomer = Compare_MSHP_NO;
                Constants.LoginCustomer.mem_id = LoginInfo.LoginId;
                Constants.LoginCustomer.Mem_pw = LoginInfo.LoginPw;
                Constants.LoginCustomer.EMP_ID = "PointApp";
                Constants.LoginCustomer.Std_CompanyNM = "";
                Constants.LoginCustomer.Std_StoreNM = "";
                bool finded = false;
                // Names come from the master entry with the customer's join store code. Failing
                // that, they come from the first entry with the same company code, and its store
                // code then replaces JOIN_STR_ORG_CD. For example, a customer whose store is
                // unlisted but whose COM_CD is listed gets that company's first store.
                MasterStoreModel master = masterStoreModels.Where(c => c.store_code == Compare_MSHP_NO.JOIN_STR_ORG_CD).FirstOrDefault();
                if (master != null)
                {
                    Constants.LoginCustomer.Std_CompanyNM = master.company_nm;
                    Constants.LoginCustomer.Std_StoreNM = master.store_name;
                    finded = true;
                }
                else
                {
                    MasterStoreModel master1 = masterStoreModels.Where(c => c.company_code == Compare_MSHP_NO.COM_CD).FirstOrDefault();
                    if (master1 != null)
                    {
                        Constants.LoginCustomer.Std_CompanyNM = master1.company_nm;
                        Constants.LoginCustomer.Std_StoreNM = master1.store_name;
                        Constants.LoginCustomer.JOIN_STR_ORG_CD = master1.store_code;
                        finded = true;
                    }
                }
                // Maps the text consent values: refusal or not-receiving becomes "0", receiving
                // becomes "1", and any other value is left unchanged.
                if (Compare_MSHP_NO.SMS_RCV_YN == "거부" || Compare_MSHP_NO.SMS_RCV_YN == "미수신")
                    Compare_MSHP_NO.SMS_RCV_YN = "0";
                else if (Compare_MSHP_NO.SMS_RCV_YN == "수신")
                    Compare_MSHP_NO.SMS_RCV_YN = "1";


                // With neither a store nor a company match, the record is written back with
                // MSHP_NO and push_token emptied, and the user is told to register again.
                // Constants.LoginCustomer stays set to this record.
                if (!finded)
                {
                    Compare_MSHP_NO.MSHP_NO = "";
                    Compare_MSHP_NO.push_token = "";
                    Helper.CustomerEditByMobile(Compare_MSHP_NO);
                    await App.Current.MainPage.DisplayAlert("로그인실패", "새롭게 회원 가입이 필요한 계정입니다.", "Ok");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    return;
                }
                Compare_MSHP_NO.push_token = Constants.FirebaseToken;
                Helper.CustomerEditByMobile(Compare_MSHP_NO);
                next = true;
            }

            // Pass 2 considers only the master entry whose store code equals the mobile record's
            // JOIN_STR_ORG_CD. It takes the first customer in the list that has that same store
            // code.
            if (next == false)
            {//MSHP_NO로 검색하면 값이 없을때 => 넥스트
                for (int i = 0; i < masterStoreModels.Count; i++)
                {
                    if (customerMobile.JOIN_STR_ORG_CD == masterStoreModels[i].store_code)
                    {//master DB에서 찾아보자 // 위에 2번쨰 초건이 만족이라면 밑을 실행하지 않는다.
                        for (int j = 0; j < ListCustomer.Count; j++)
                        {//이 가게에 해당하는 회원을 찾아가자.
                            if (customerMobile.JOIN_STR_ORG_CD == ListCustomer[j].JOIN_STR_ORG_CD)
                            {
                                Constants.LoginCustomer = ListCustomer[j];
                                Constants.LoginCustomer.mem_id = LoginInfo.LoginId;
                                Constants.LoginCustomer.Mem_pw = LoginInfo.LoginPw;
                                Constants.LoginCustomer.EMP_ID = "PointApp";
                                Constants.LoginCustomer.Std_CompanyNM = "";
                                Constants.LoginCustomer.Std_StoreNM = "";
                                Constants.LoginCustomer.Std_CompanyNM = masterStoreModels[i].company_nm;
                                Constants.LoginCustomer.Std_StoreNM = masterStoreModels[i].store_name;
                                if (ListCustomer[j].SMS_RCV_YN == "거부" || ListCustomer[j].SMS_RCV_YN == "미수신")
                                    ListCustomer[j].SMS_RCV_YN = "0";
                                else if (ListCustomer[j].SMS_RCV_YN == "수신")
                                    ListCustomer[j].SMS_RCV_YN = "1";
                                ListCustomer[j].push_token = Constants.FirebaseToken;
                                Helper.CustomerEditByMobile(ListCustomer[j]);
                                next = true;
                                break; //이탈조건 
                            }
                        }
                        // This leaves the outer loop after the first matching master store even
                        // when no customer matched, so next stays false and pass 3 runs.
                        break;//이탈조건
                    }
                }
            }

            // Pass 3 uses that same master store but compares its company_code with each
            // customer's COM_CD, so a member of another store in the same company is accepted. For
            // example, a mobile record at store A1 of company A picks the first customer whose
            // COM_CD is A.
            if (next == false)
            {//COM_CD로 검색하면 값이 있을때 => 넥스트
                for (int i = 0; i < masterStoreModels.Count; i++)
                {
                    if (customerMobile.JOIN_STR_ORG_CD == masterStoreModels[i].store_code)
                    {//master DB에서 찾아보자 // 위에 2번쨰 초건이 만족이라면 밑을 실행하지 않는다.
                        for (int j = 0; j < ListCustomer.Count; j++)
                        {
                            if (masterStoreModels[i].company_code == ListCustomer[j].COM_CD)
                            {
                                Constants.LoginCustomer = ListCustomer[j];
                                Constants.LoginCustomer.mem_id = LoginInfo.LoginId;
                                Constants.LoginCustomer.Mem_pw = LoginInfo.LoginPw;
                                Constants.LoginCustomer.EMP_ID = "PointApp";
                                Constants.LoginCustomer.Std_CompanyNM = "";
                                Constants.LoginCustomer.Std_StoreNM = "";
                                Constants.LoginCustomer.Std_CompanyNM = masterStoreModels[i].company_nm;
                                Constants.LoginCustomer.Std_StoreNM = masterStoreModels[i].store_name;
                                if (ListCustomer[j].SMS_RCV_YN == "거부" || ListCustomer[j].SMS_RCV_YN == "미수신")
                                    ListCustomer[j].SMS_RCV_YN = "0";
                                else if (ListCustomer[j].SMS_RCV_YN == "수신")
                                    ListCustomer[j].SMS_RCV_YN = "1";
                                ListCustomer[j].push_token = Constants.FirebaseToken;
                                Helper.CustomerEditByMobile(ListCustomer[j]);
                                next = true;
                                break;
                            }
                        }
                        break;//이탈조건
                    }
                }
            }

            // This is reached when the join store code has no master entry or no customer matches
            // it by store or company.
            if (next == false)
            {//master DB로는 찾을 수 없을때 => 실패
                await App.Current.MainPage.DisplayAlert("회원정보 없음", "좀전에 가입했다면 데이터 연동까지 몇분이 걸리오니 잠시후 시도 해주세요!.", "Ok");
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                return;
            }
            // Only the ID and membership number are kept; the saved password and COM_CD are
            // overwritten with empty strings.
            Preferences.Set("LoginId", Constants.LoginCustomer.mem_id);
            Preferences.Set("MshpNo", Constants.LoginCustomer.MSHP_NO);
            Preferences.Set("Mem_pw", "");
            Preferences.Set("COM_CD", "");
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
            // SetData runs before the page is shown. Setting MainPage replaces the login page as
            // root instead of pushing onto it, so there is no back navigation to login.
            var mainPage = new MainPage();
            mainPage.SetData();
            App.Current.MainPage = new NavigationPage(mainPage)
            {
                BarBackgroundColor = Color.FromHex("#ffffff"),
                BarTextColor = Color.Black
            };
        }
        void OnIdPwSearch()
        {
            // Pushes with animation onto the current root's navigation stack; the returned task is
            // not awaited.
            NavigationExtensions.PushAsync(App.Current.MainPage.Navigation, new FindPage(), true);
        }
        void OnMemberJoin()
        {
            // Opens registration on the same navigation stack, also without awaiting.
            NavigationExtensions.PushAsync(App.Current.MainPage.Navigation, new Regist_Phone(), true);
        }
        /// <summary>
        /// Returns a LoginInfo with no properties set; the constructor is its only caller here.
        /// </summary>
        LoginInfo GetModel()
        {
            return new LoginInfo
            {
            };
        }
    }
}
