/*
 * Runs the phone-verification step of member sign-up: the user picks a home store, receives a
 * six-digit SMS code and confirms it, and the page then either continues to the password page or
 * offers matching existing members. The store list comes from Helper, with a preselection from a
 * saved sign-up customer or from the device location. A one-second timer shared through bTimer and
 * nTime_Out runs the five-minute code window, and any store change cancels a pending verification.
 * Results pass onward through App.m_Regist_Customer, which the password page and a revisit of this
 * page read.
 */
using MemberShip.Controls;
using MemberShip.Data;
using MemberShip.Popups;
using MemberShip.Util;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Regist_Phone : ContentPage
    {
        /// <summary>
        /// The last code sent by SMS; the confirm step compares the typed code with it as a plain
        /// string, so a resend replaces the earlier code.
        /// </summary>
        string smsCode = "";
        /// <summary>
        /// Set only after the code matches, and used as the search key for existing members.
        /// </summary>
        string SendPhoneNum = string.Empty;
        bool bLocation = false;
        //NEW-390 >> 단순기기변경 프로세스 보완 (20220819)
        //- 신규qr 발급을 위해 핸드폰 인증을 위한 회원정보 저장소
        Customer Regist_Customer = null;

        //전화번호 문자인증을 위한 타이머 변수
        bool bTimer = false;
        /// <summary>
        /// Seconds since the last code was sent; the timer callback increments it and compares it
        /// with 300.
        /// </summary>
        int nTime_Out = 0;
        /// <summary>
        /// Binding to itself lets the page's own IsBusy drive any busy indicator in the XAML;
        /// GetMasterStore starts here but is not awaited.
        /// </summary>
        public Regist_Phone()
        {
            InitializeComponent();
            this.BindingContext = this;
            this.IsBusy = false;
            this.Title = "회원가입";
            GetMasterStore();

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "Regist_Phone", PageNM_Kor = "회원가입" });
        }


        /// <summary>
        /// Fills the picker and chooses a store: a saved sign-up customer's JOIN_STR_ORG_CD takes
        /// priority (returning to this page), otherwise the nearest store by GPS. If no store code
        /// matches, the picker stays empty and the user must choose.
        /// </summary>
        private async void GetMasterStore()
        {
            ObservableCollection<MasterStoreModel> storeModels = Helper.GetMasterStore();
            storePicker.ItemsSource = storeModels;
            // Picker entries display each model's store_name.
            storePicker.ItemDisplayBinding = new Binding("store_name", BindingMode.TwoWay);

            if (App.m_Regist_Customer != null)
            {
                if (!string.IsNullOrEmpty(App.m_Regist_Customer.JOIN_STR_ORG_CD))
                {
                    for (int i = 0; i < storeModels.Count; i++)
                    {
                        if (storeModels[i].store_code == App.m_Regist_Customer.JOIN_STR_ORG_CD)
                        {
                            storePicker.SelectedItem = storeModels[i];
                            lbl_StoreNM.Text = storeModels[i].store_name;
                            lbl_StoreNM.TextColor = Color.Black;
                            break;
                        }
                    }
                }
            }
            else
            {
                // IsBusy stays true for the whole permission prompt and location wait, up to the
                // ten-second location timeout.
                this.IsBusy = true;
                await GetCurrentLocation(storeModels);
                this.IsBusy = false;
            }

        }

        /// <summary>
        /// Asks for while-in-use location permission and, if granted, looks up stores by
        /// coordinates and selects the first result that is also in the picker list. Denied
        /// permission, no fix or any thrown error leaves the selection unchanged.
        /// </summary>
        async Task GetCurrentLocation(ObservableCollection<MasterStoreModel> storeModels)
        {
            try
            {
                var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                    return;

                // Medium accuracy with a ten-second timeout balances speed against finding the
                // right nearby store.
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                var cts = new CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cts.Token);

                if (location != null)
                {
                    // Latitude and longitude are sent as strings; only the first returned row is
                    // used, so the order of Helper's results decides the store.
                    List<DTO_StoreGps> li_StoreGps = Helper.Select_StoreGps("", location.Latitude.ToString(), location.Longitude.ToString());
                    if (li_StoreGps != null && li_StoreGps.Count > 0)
                    {
                        // Setting SelectedItem raises the picker's index change, so
                        // storePicker_SelectedIndexChanged also runs and hides any verification
                        // area.
                        storePicker.SelectedItem = storeModels.Where(x => x.store_code == li_StoreGps[0].StoreCode).FirstOrDefault();
                        if (storePicker.SelectedItem != null)
                        {
                            MasterStoreModel masterStoreModel = (MasterStoreModel)storePicker.SelectedItem;
                            lbl_StoreNM.Text = masterStoreModel.store_name;
                            lbl_StoreNM.TextColor = Color.Black;
                        }
                    }
                }

                if (cts != null)
                {
                    if (!cts.IsCancellationRequested)
                        cts.Cancel();
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (FeatureNotEnabledException fneEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
            }
        }

        private async Task RequestLocationPermission()
        {
            var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
        }



        /// <summary>
        /// Checks that a store is chosen and a phone number is entered before sending a code; the
        /// number's format is not checked here.
        /// </summary>
        private async void btn_CallVerify_Clicked(object sender, EventArgs e)
        {
            if (storePicker.SelectedItem == null)
            {
                await Application.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(txtPhone.Text))
            {
                await Application.Current.MainPage.DisplayAlert("문자전송", "핸드폰번호를 입력해주세요", "Ok");
                return;
            }
            OnCertificationNumber();
        }

        /// <summary>
        /// Clearing the flag makes the countdown callback return false on its next tick, so the
        /// timer stops after the page is left.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            bTimer = false;
        }


        /// <summary>
        /// Accepts 10 or 11 characters containing a match for 01, then one of 0,1,6,7,8,9, then 7
        /// or 8 digits. For example, "01012345678" passes, and so does "0161234567". The match is
        /// not anchored, but the length check limits it.
        /// </summary>
        bool phoneNumCheck(string phone)
        {
            var rValue = false;

            if (phone.Length == 10 || phone.Length == 11)
            {
                Regex regex = new Regex(@"01{1}[016789]{1}[0-9]{7,8}");
                if (regex.Match(phone).Success)
                {
                    rValue = true;
                }
                else
                {
                    rValue = false;
                }
            }
            else
            {
                rValue = false;
            }

            return rValue;
        }

        /// <summary>
        /// Strips non-digits from the phone field, creates a new code, sends it, shows the code
        /// entry area and restarts the five-minute countdown. If a countdown is running, the user
        /// is told this is a resend.
        /// </summary>
        private async void OnCertificationNumber()
        {
            if (bTimer)
            {
                bTimer = false;
                await Application.Current.MainPage.DisplayAlert("재발송", "인증번호를 재발송 합니다.", "Ok");
            }

            // Only digits remain, so "010-1234-5678" becomes "01012345678"; that value is also
            // saved later as mem_id and MOB_NO.
            txtPhone.Text = Regex.Replace(txtPhone.Text, "\\D", "");
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // Four random bytes read as an unsigned int, modulo one million, give 0 to 999999;
            // formatting pads the result, so 42 becomes "000042".
            int iRandom = (int)(BitConverter.ToUInt32(randomBytes, 0) % 1000000);
            smsCode = iRandom.ToString("000000");

            SendSMSData sendSMSData = new SendSMSData();
            sendSMSData.PhoneNum = txtPhone.Text;
            sendSMSData.Msg = "[" + smsCode + "]전송된 인증번호를 입력하세요";

            // The send result is not checked, so the success alert appears even when sending
            // fails.
            Helper.SendSMS(sendSMSData);
            // Clears any code typed for an earlier send.
            txVerify.Text = string.Empty;
            await Application.Current.MainPage.DisplayAlert("문자전송완료", "문자전송이 완료되었습니다.", "Ok");
            if (!gr_Verify.IsVisible)
                gr_Verify.IsVisible = true;

            bTimer = true;
            nTime_Out = 0;
            // Returning bTimer keeps the timer alive; any code that sets bTimer to false stops it
            // at the next tick.
            Device.StartTimer(TimeSpan.FromSeconds(1.0), () =>
            {
                nTime_Out++;

                // After 300 ticks (about five minutes) the code entry is hidden, so
                // btn_Next_Clicked refuses to continue until a new code is sent.
                if (nTime_Out > 300)
                {
                    Application.Current.MainPage.DisplayAlert("인증시간초과", "인증대기 시간이 초과 되었습니다.", "Ok");

                    gr_Verify.IsVisible = false;
                    bTimer = false;
                }
                else
                {
                    // Shows the remaining time as mm:ss counted down from 05:00: at nTime_Out 1 it
                    // shows 04:59, and at 300 it shows 00:00.
                    lbl_TimeCnt.Text = DateTime.Parse("2022-08-19 00:05:00").AddSeconds(nTime_Out * -1).ToString("mm:ss");
                }

                return bTimer;
            });
        }


        /// <summary>
        /// On a correct code, stops the countdown, locks the phone field and searches existing
        /// members by that number. With no member from the selected store's company it goes
        /// straight to btn_Next_Clicked; otherwise it lets the user choose one in a popup.
        /// </summary>
        private async void OnCertificationNumberConfirm()
        {
            if (this.txVerify.Text != smsCode)
            {
                await Application.Current.MainPage.DisplayAlert("인증번호에러", "인증번호를 확인해주세요", "Ok");
                return;
            }

            bTimer = false;
            txtPhone.IsReadOnly = true;
            SendPhoneNum = txtPhone.Text;
            await Application.Current.MainPage.DisplayAlert("인증번호확인", "인증번호가 확인되었습니다.", "Ok");

            this.IsBusy = true;

            //NEW-390 >> 단순기기변경 프로세스 보완 (20220819)
            //- 이전 회원이 존재하는경우 바로 로그인페이지로 이동, 이전회원이 아니면서 다른매장의 동일번호가 존재할경우 이전 회원 정보로 가입처리 문의, 이전 회원이 아닌경우 Row추가
            List<Customer> searchCustomers = await Task.Run(() =>
            {
                var vList = Helper.GetCustomerSearch(SendPhoneNum);
                if (vList == null)
                    return null;

                return vList.ToList();
            });

            this.IsBusy = false;

            // For this exact number the search result is discarded, so it always goes through new
            // registration.
            if (txtPhone.Text == "01000001234")
            {
                searchCustomers = null;
            }
            if (searchCustomers == null || !searchCustomers.Any())
            {
                //회원가입 진행
                btn_Next_Clicked(null, null);
            }
            else
            {
                //다른매장 회원정보 제외
                searchCustomers.RemoveAll(c => c.COM_CD != ((MasterStoreModel)storePicker.SelectedItem).company_code);
                if (searchCustomers == null || searchCustomers.Count == 0)
                {
                    //회원가입 진행
                    btn_Next_Clicked(null, null);
                    return;
                }

                await Application.Current.MainPage.DisplayAlert("가입정보", "이미 가입된 정보가 존재합니다. 사용할 ID를 선택하세요", "Ok");

                //이전 회원이 존재하는 경우
                SelectUserPopup selectUserPopup = new SelectUserPopup(searchCustomers);
                selectUserPopup.OnSelectUser += SelectUserPopup_OnSelectUser;
                // The choice comes back through SelectUserPopup_OnSelectUser.
                await Application.Current.MainPage.Navigation.PushPopupAsync(selectUserPopup);
            }
        }

        /// <summary>
        /// Handles the member picked in the popup. A null entry, an empty MSHP_NO or the cancel
        /// literal does nothing. If the login lookup fails, registration continues with the picked
        /// member's data. A member found without MSHP_NO gets the picked member's numbers and store
        /// saved. A member found with one goes to login.
        /// </summary>
        private async void SelectUserPopup_OnSelectUser(object sender, Customer selCustomer)
        {
            if (selCustomer == null || string.IsNullOrEmpty(selCustomer.MSHP_NO))
                return;
            if (selCustomer.MSHP_NO == "취소")
                return;

            Customer customer = Helper.LoginIdSearchByMobile(selCustomer.MOB_NO);
            if (customer.status != "success")
            { 
                // The name field is filled from the search keyword so btn_Next_Clicked's name
                // check passes, and Regist_Customer makes it reuse this record.
                txtName.Text = selCustomer.SearchKeyword.Trim();
                Regist_Customer = selCustomer;
                btn_Next_Clicked(null, null);
                return;
            }

            //NEW-390 >> 단순기기변경 프로세스 보완 (20220819)
            //- qr번호가 없는 회원인 경우 qr번호 생성 이전회원 유입 후 데이터 처리
            if (string.IsNullOrEmpty(customer.MSHP_NO))
            {
                customer.MSHP_NO = selCustomer.MSHP_NO;
                customer.mem_id = selCustomer.mem_id;
                customer.MSHP_CARD_NO = selCustomer.MSHP_CARD_NO;
                customer.JOIN_STR_ORG_CD = ((MasterStoreModel)storePicker.SelectedItem).store_code;
                ResponseData responseData_Customer = Helper.CustomerEditByMobile(customer);
                // Any status except "false" counts as saved.
                if (responseData_Customer.status != "false")
                {
                    await Application.Current.MainPage.DisplayAlert("가입완료", "이전 회원번호로 회원승인이 되었습니다.", "Ok");
                    //로그인 처리
                    LoginPage loginPage = new LoginPage();
                    await (Application.Current.MainPage as NavigationPage).PushAsync(loginPage, true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("확인필요", responseData_Customer.msg, "Ok");
                    return;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("페이지이동", "이미 가입된 정보가 있어 로그인페이지로 이동합니다.", "Ok");
                //qr번호가 있는 회원은 로그인 처리
                LoginPage loginPage = new LoginPage();
                await (Application.Current.MainPage as NavigationPage).PushAsync(loginPage, true);
            }
        }

        /// <summary>
        /// Also called with null arguments from the confirmation flow, so it repeats every check,
        /// including that the code area is visible (sent and not expired). It then stores the
        /// sign-up customer in App.m_Regist_Customer and opens the password page. The alerts are
        /// not awaited, so the method returns at once.
        /// </summary>
        private void btn_Next_Clicked(object sender, EventArgs e)
        {
            if (storePicker.SelectedItem == null)
            {
                Application.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(txtName.Text))
            {
                Application.Current.MainPage.DisplayAlert("이름확인", "이름을 입력해주세요", "Ok");
                return;
            }
            if (string.IsNullOrEmpty(txtPhone.Text))
            {
                Application.Current.MainPage.DisplayAlert("연락처", "연락처를 입력해주세요", "Ok");
                return;
            }
            if (gr_Verify.IsVisible == false)
            {
                Application.Current.MainPage.DisplayAlert("연락처", "연락처를 입력후 인증요청을 해주세요", "Ok");
                return;
            }

            MasterStoreModel masterStoreModel = (MasterStoreModel)storePicker.SelectedItem;
            // An existing member chosen in the popup keeps its record, with only the name and home
            // store replaced; otherwise a new customer uses the digits-only phone as both mem_id
            // and MOB_NO.
            if (Regist_Customer != null)
            {
                Regist_Customer.MSHP_NM = this.txtName.Text.Trim();
                App.m_Regist_Customer = Regist_Customer;
                App.m_Regist_Customer.JOIN_STR_ORG_CD = masterStoreModel.store_code;
            }
            else
            {
                App.m_Regist_Customer = new Customer();
                App.m_Regist_Customer.MSHP_NM = this.txtName.Text.Trim();
                App.m_Regist_Customer.mem_id = txtPhone.Text.Trim().Replace("-", "");
                App.m_Regist_Customer.MOB_NO = txtPhone.Text.Trim().Replace("-", "");
                App.m_Regist_Customer.JOIN_STR_ORG_CD = masterStoreModel.store_code;
            }

            //이름과 연락처는 입력했으니 ID,PW 입력하는 단계로
            Regist_Password regist_Password = new Regist_Password();
            Util.NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, regist_Password, true);
        }

        private void btn_VerifyConfirm_Clicked(object sender, EventArgs e)
        {
            OnCertificationNumberConfirm();
        }

        /// <summary>
        /// A store change makes any code already sent invalid: the countdown stops and the code
        /// area hides, so the user must request a new code before continuing.
        /// </summary>
        private void storePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            //NEW-380 >> 단골지점 미선택 후 이동매장 변경하여 발생하는 문제 >> 연락처/인증번호 확인완료 버튼이 회색으로 처리 안됨 >> 발송버튼 숨김 처리하여 재이벤트 처리 되도록
            if (bTimer)
            {
                bTimer = false;
            }
            if (gr_Verify.IsVisible == true)
            {
                gr_Verify.IsVisible = false;
            }
        }

        /// <summary>
        /// Opens the region-based store popup, starting from the current selection, and applies the
        /// store code it returns.
        /// </summary>
        private async void lbl_StoreNM_Tapped(object sender, EventArgs e)
        {
            MasterStoreModel selMasterStoreModel = null;
            if (storePicker.SelectedItem != null)
            {
                selMasterStoreModel = (MasterStoreModel)storePicker.SelectedItem;
            }
            Store_Si_Do_Gun_Gu storePopup = new Store_Si_Do_Gun_Gu(selMasterStoreModel);
            // Skips opening when the top popup is already this type, so a double tap does not
            // stack two copies.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0 ||
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().GetType() != storePopup.GetType())
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(storePopup);
                // The result is a pair: a confirmed flag and a store code. Both must be set for
                // the picker to change, and a code missing from the list leaves the picker empty.
                var ret = await storePopup.PopupClosedTask;


                if (ret.Item1 && !string.IsNullOrEmpty(ret.Item2))
                {
                    ObservableCollection<MasterStoreModel> storeModels = (ObservableCollection<MasterStoreModel>)storePicker.ItemsSource;
                    storePicker.SelectedItem = storeModels.Where(x => x.store_code == ret.Item2).FirstOrDefault();
                    if (storePicker.SelectedItem != null)
                    {
                        MasterStoreModel masterStoreModel = (MasterStoreModel)storePicker.SelectedItem;
                        lbl_StoreNM.Text = masterStoreModel.store_name;
                        lbl_StoreNM.TextColor = Color.Black;
                    }
                }
            }
        }
    }
}
