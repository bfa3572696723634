/*
 * Edits the stored member's extra details: birthday, gender, address, and a cash receipt number
 * with a personal or business type. The constructor sets the birth date picker, then
 * GetCustomerData loads the member by the membership number in preferences, resolves a store,
 * saves the record once and fills the controls. The checkbox and date handlers are attached only
 * after that call, so the initial fill does not trigger them. The address popup writes address
 * parts straight into the shared Customer object, and the complete button copies the other control
 * values into it before saving and popping the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

using MemberShip.Data;

using System.Collections.ObjectModel;
using MemberShip.Util;
using MemberShip.Popups;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Regist_ETC : ContentPage
    {
        /// <summary>
        /// Set to Constants.LoginCustomer only when GetCustomerData finds a store; both the address
        /// handler and the complete button write into this same object.
        /// </summary>
        Customer Customer;
        public Regist_ETC()
        {
            InitializeComponent();            

            this.Title = "기타정보 입력";

            // A birthday already on App.m_Regist_Customer is used first; GetCustomerData may still
            // overwrite it with the loaded member's birthday.
            if(App.m_Regist_Customer != null && !string.IsNullOrEmpty(Function_Util.DaySet_NoMSG(App.m_Regist_Customer.BIRTHDAY)))
            {
                datBirth.Date = DateTime.Parse(Function_Util.DaySet_NoMSG(App.m_Regist_Customer.BIRTHDAY));
            }
            else
            {
                // Without a birthday the picker starts at January 1 of the year 44 years back,
                // e.g. a current year Y gives Y-44-01-01, while lbl_Birth stays empty.
                datBirth.Date = DateTime.Parse(DateTime.Now.AddYears(-44).Year.ToString() + "-01-01");
            }
            

            // Runs synchronously up to its only await, which sits on the no-store path, so the
            // controls are filled before the handlers below are attached and none of them fire for
            // the loaded values.
            GetCustomerData();
            datBirth.DateSelected += datBirth_DateSelected;

            privateCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            buisnessCheckBox.CheckedChanged += CheckBox_CheckedChanged;

            maleCheckBox.CheckedChanged += GenderCheckBox_CheckedChanged;
            femaleCheckBox.CheckedChanged += GenderCheckBox_CheckedChanged;
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "Regist_ETC", PageNM_Kor = "회원기타정보입력" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            datBirth.Focus();
        }

        private void datBirth_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The label also marks that a birthday was chosen: the complete button saves BIRTHDAY
            // only when it has text, so the picker's default date alone is not stored.
            lbl_Birth.Text = datBirth.Date.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Keeps the gender boxes mutually exclusive. Checking one clears the other, but unchecking
        /// leaves both clear, which the complete button saves as gender code 99. Any sender other
        /// than maleCheckBox is handled as femaleCheckBox.
        /// </summary>
        private void GenderCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Determine which CheckBox was changed
            CheckBox checkBox = (CheckBox)sender;

            if (maleCheckBox == checkBox)
            {
                // maleCheckBox was changed
                if(maleCheckBox.IsChecked)
                {
                    femaleCheckBox.IsChecked = false;
                }
            }
            else
            {
                if (femaleCheckBox.IsChecked)
                {
                    maleCheckBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Same exclusion for the personal and business receipt types; both may end up unchecked.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Determine which CheckBox was changed
            CheckBox checkBox = (CheckBox)sender;

            if(privateCheckBox == checkBox)
            {
                // privateCheckBox was changed
                if (privateCheckBox.IsChecked)
                {
                    buisnessCheckBox.IsChecked = false;
                }
            }
            else
            {
                if(buisnessCheckBox.IsChecked)
                {
                    privateCheckBox.IsChecked = false;
                }
            }
        }

        private void OnAddressSearch()
        {
            // The popup reports the chosen address through the OnFindAddressCompleted event rather
            // than a return value, and the push is not awaited.
            var popup = new AddrFindPopup();
            popup.OnFindAddressCompleted += AddrFindPopup_OnFindAddressCompleted;

            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Application.Current.MainPage.Navigation, popup);
        }

        private void AddrFindPopup_OnFindAddressCompleted(object sender, AddressCLS addr)
        {
            lbl_Addr1.Text = addr.roadAddr;

            // A road address with more than two space-separated words is split into first word,
            // second word, and the rest rejoined with single spaces, e.g. "A B C D" gives ADDR_1
            // "A", ADDR_2 "B", ADDR_3 "C D" and type 0.
            if (addr.roadAddr.Split(' ').Length > 2)
            {
                Customer.ADDR_1 = addr.roadAddr.Split(' ')[0];
                Customer.ADDR_2 = addr.roadAddr.Split(' ')[1];
                Customer.ADDR_3 = "";

                for (int i = 2; i < addr.roadAddr.Split(' ').Length; i++)
                {
                    if (!string.IsNullOrEmpty(Customer.ADDR_3))
                    {
                        Customer.ADDR_3 = Customer.ADDR_3 + " ";
                    }

                    Customer.ADDR_3 = Customer.ADDR_3 + addr.roadAddr.Split(' ')[i];
                }

                Customer.ADDR_TP = "0";
            }
            else
            {
                // Shorter road addresses fall back to the popup's separate name fields with type
                // 1, where ADDR_3 joins three parts with no separator.
                Customer.ADDR_1 = addr.siNm;
                Customer.ADDR_2 = addr.sggNm;
                Customer.ADDR_3 = addr.emdNm + addr.liNm + addr.lnbrMnnm;
                Customer.ADDR_TP = "1";
            }

            Customer.ZIP_CD = addr.zipNo;

            // A new base address resets the detail line, which the complete button saves as
            // DTL_ADDR.
            txt_Addr2.Text = "";
        }

        private void btnSearchAddr_Clicked(object sender, EventArgs e)
        {
            OnAddressSearch();
        }

        private async void GetCustomerData()
        {
            try
            {
                // Without a stored membership number no member can be loaded, so the app root is
                // replaced by a new login page.
                if (string.IsNullOrEmpty(Xamarin.Essentials.Preferences.Get("MshpNo", "")))
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }

                string MshpNo = Xamarin.Essentials.Preferences.Get("MshpNo", "");
                string LoginId = Xamarin.Essentials.Preferences.Get("LoginId", "");

                // Takes the first search match; an empty result leaves null, the next line throws,
                // and the catch below also sends the user to the login page.
                Constants.LoginCustomer = Helper.GetCustomerSearch(MshpNo).FirstOrDefault();
                Constants.LoginCustomer.mem_id = LoginId;

                // Normalizes the SMS consent text to "1" or "0"; any other value is left as it is.
                if (Constants.LoginCustomer.SMS_RCV_YN == "수신")
                {
                    Constants.LoginCustomer.SMS_RCV_YN = "1";
                }
                else if (Constants.LoginCustomer.SMS_RCV_YN == "거부" || Constants.LoginCustomer.SMS_RCV_YN == "미수신")
                {
                    Constants.LoginCustomer.SMS_RCV_YN = "0";
                }

                // Also sets the label here, because the DateSelected handler is not yet attached.
                if (!string.IsNullOrEmpty(Function_Util.DaySet_NoMSG(Constants.LoginCustomer.BIRTHDAY)))
                {
                    datBirth.Date = DateTime.Parse(Function_Util.DaySet_NoMSG(Constants.LoginCustomer.BIRTHDAY));
                    lbl_Birth.Text = datBirth.Date.ToString("yyyy-MM-dd");
                }
                

                // The store is found first by join store code, then by company code; the fallback
                // also rewrites JOIN_STR_ORG_CD to that company's first listed store, which later
                // becomes the coupon's store_code.
                bool bStoreFound = false;
                ObservableCollection<MasterStoreModel> MasterStores = Helper.GetMasterStore();
                MasterStoreModel MasterStore = MasterStores.Where(c => c.store_code == Constants.LoginCustomer.JOIN_STR_ORG_CD).FirstOrDefault();
                if (MasterStore != null)
                {
                    Constants.LoginCustomer.Std_CompanyNM = MasterStore.company_nm;
                    Constants.LoginCustomer.Std_StoreNM = MasterStore.store_name;
                    bStoreFound = true;
                }
                else
                {
                    MasterStoreModel MasterCompany = MasterStores.Where(c => c.company_code == Constants.LoginCustomer.COM_CD).FirstOrDefault();
                    if (MasterCompany != null)
                    {
                        Constants.LoginCustomer.Std_CompanyNM = MasterCompany.company_nm;
                        Constants.LoginCustomer.Std_StoreNM = MasterCompany.store_name;
                        Constants.LoginCustomer.JOIN_STR_ORG_CD = MasterCompany.store_code;
                        bStoreFound = true;
                    }
                }


                // Saves the normalized record before the store check, so it is sent even when no
                // store was found and the user is then sent to login.
                Helper.CustomerEditByMobile(Constants.LoginCustomer);

                if (!bStoreFound)
                {
                    await Application.Current.MainPage.DisplayAlert("오류", "사용가능한 점포가 없습니다.", "Ok");
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }

                Customer = Constants.LoginCustomer;

                if (Customer.GEND_TP == "0")
                {
                    maleCheckBox.IsChecked = true;
                    femaleCheckBox.IsChecked = false;
                }
                else if (Customer.GEND_TP == "1")
                {
                    maleCheckBox.IsChecked = false;
                    femaleCheckBox.IsChecked = true;
                }
                else
                {
                    maleCheckBox.IsChecked = false;
                    femaleCheckBox.IsChecked = false;
                }

                lbl_Addr1.Text = Customer.ADDR_1 + " " + Customer.ADDR_2 + " " + Customer.ADDR_3;
                txt_Addr2.Text = Customer.DTL_ADDR;

                // With no receipt number the type is forced to "0" and the boxes are cleared.
                if (string.IsNullOrEmpty(Customer.CASH_BILL_SCPOS_NO))
                {
                    Customer.CASH_BILL_USE_TP = "0";

                    privateCheckBox.IsChecked = false;
                    buisnessCheckBox.IsChecked = false;
                    cashEntry.Text = "";

                    return;
                }
                else
                {
                    if (Customer.CASH_BILL_USE_TP == "0")
                    {
                        privateCheckBox.IsChecked = true;
                        buisnessCheckBox.IsChecked = false;
                        cashEntry.Text = Customer.CASH_BILL_SCPOS_NO;
                    }
                    else if (Customer.CASH_BILL_USE_TP == "1")
                    {
                        privateCheckBox.IsChecked = false;
                        buisnessCheckBox.IsChecked = true;
                        cashEntry.Text = Customer.CASH_BILL_SCPOS_NO;
                    }
                    else
                    {
                        privateCheckBox.IsChecked = false;
                        buisnessCheckBox.IsChecked = false;
                        cashEntry.Text = "";
                    }
                }
            }
            catch (Exception)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }

        private async void btn_Complete_Clicked(object sender, EventArgs e)
        {
            // A receipt number requires a type, but an empty number with no type is accepted and
            // saved with an empty type.
            if (!privateCheckBox.IsChecked && !buisnessCheckBox.IsChecked && !string.IsNullOrEmpty(cashEntry.Text))
            {
                await DisplayAlert("입력오류", "[개인],[사업자]를 선택해주세요!", "Ok");
                return;
            }

            if (maleCheckBox.IsChecked)
            {
                Customer.GEND_TP = "0";
            }
            else if (femaleCheckBox.IsChecked)
            {
                Customer.GEND_TP = "1";
            }
            else
            {
                Customer.GEND_TP = "99";
            }

            if (!string.IsNullOrEmpty(lbl_Birth.Text))
            {
                Customer.BIRTHDAY = datBirth.Date.ToString("yyyyMMdd");
            }
            else
            {
                Customer.BIRTHDAY = "";
            }

            Customer.DTL_ADDR = txt_Addr2.Text;
            Customer.CASH_BILL_SCPOS_NO = cashEntry.Text;
            if (string.IsNullOrEmpty(cashEntry.Text))
            {
                Customer.CASH_BILL_USE_TP = "";
            }
            else if (privateCheckBox.IsChecked)
            {
                Customer.CASH_BILL_USE_TP = "0";
            }
            else if (buisnessCheckBox.IsChecked)
            {
                Customer.CASH_BILL_USE_TP = "1";
            }
            else
            {
                Customer.CASH_BILL_USE_TP = "";
            }

            // The result of SetCustomerUpdate replaces the shared login customer, while the edit
            // below is still sent with this page's Customer object.
            Constants.LoginCustomer = Helper.SetCustomerUpdate(Customer);

            ResponseData respon = Helper.CustomerEditByMobile(Customer);
            // Any status other than the string "false" counts as success.
            if (respon.status != "false")
            {
                // The coupon is only granted when gender, birthday and postal code are all set;
                // ZIP_CD comes only from the loaded record or the address popup.
                if (Customer.GEND_TP != "99" && !string.IsNullOrEmpty(Customer.BIRTHDAY) && !string.IsNullOrEmpty(Customer.ZIP_CD))
                {
                    Helper.CuponUserGivingLoop(new CuponUser()
                    {
                        MSHP_NO = Customer.MSHP_NO,
                        mem_id = Customer.mem_id,
                        CuponNM = "UserInfo",
                        store_code = Customer.JOIN_STR_ORG_CD
                    });
                }

                await Application.Current.MainPage.DisplayAlert("수정완료", "회원정보가 저장 되었습니다.", "Ok");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("확인필요", respon.msg, "Ok");
            }

            // The page is popped after either alert, so a failed save also leaves the page; the
            // pop is not awaited.
            NavigationExtensions.PopAsync(Application.Current.MainPage.Navigation);
        }

        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            NavigationExtensions.PopAsync(Application.Current.MainPage.Navigation);
        }
    }
}
