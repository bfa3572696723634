/*
 * Backs the member-profile edit screen. The constructor loads the logged-in member from the server
 * using the member number kept in Preferences, names their join store, narrows the store list to
 * the member's company and turns the cash-receipt and SMS codes into two switches. Commands then
 * let the user pick a store or an address through popups, open either set of store terms, save the
 * edits or withdraw. Constants.LoginCustomer is shared with other screens, and ReqCustomer is that
 * same object while editing, so edits change it directly until a save replaces it. Any failure
 * during loading signs the user out and returns to the login page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using MemberShip.Data;
using Xamarin.Essentials;
using MemberShip.Views;
using MemberShip.Popups;
using Rg.Plugins.Popup.Services;

namespace MemberShip.ViewModel
{
public class ChangeMyInfoPageModel : BaseViewModel
    {
        private Customer customer;
        /// <summary>
        /// Record edited by the bindings and the address handler; the constructor points it at
        /// Constants.LoginCustomer rather than a copy.
        /// </summary>
        private Customer reqCustomer;
        private ObservableCollection<MasterStoreModel> _masterStoreList;
        /// <summary>
        /// Stays null until the join store is found in the filtered list or a store is picked in
        /// the popup.
        /// </summary>
        private MasterStoreModel _selectedStore;
        private string address;
        public ICommand AddressSearchCommand => new Command(OnAddressSearch);
        public ICommand ChangeMyInfoCommand => new Command(OnChangeMyInfo);
        public ICommand ShowTerms1Command => new Command(OnShowTerms1);
        public ICommand ShowTerms2Command => new Command(OnShowTerms2);
        public ICommand WithdrawalCommand => new Command(OnWithdrawal);
        public ICommand StorePickerCommand => new Command(OnStorePicker);

        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }

        public Customer ReqCustomer
        {
            get { return reqCustomer; }
            set
            {
                reqCustomer = value;
                OnPropertyChanged("ReqCustomer");
            }
        }

        public ObservableCollection<MasterStoreModel> MasterStoreList
        {
            get { return _masterStoreList; }
            set
            {
                _masterStoreList = value;
                OnPropertyChanged("MasterStoreList");
            }
        }

        public MasterStoreModel SelectedStore
        {
            get { return _selectedStore; }
            set
            {
                _selectedStore = value;
                OnPropertyChanged("SelectedStore");
            }
        }

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// Caches the terms fetched for one store_code; both terms commands reuse it while the
        /// selected store keeps the same code.
        /// </summary>
        public TermsData _termsData;
        public TermsData TermsData
        {
            get { return _termsData; }
            set
            {
                _termsData = value;
                OnPropertyChanged("TermsData");
            }
        }


        private void OnShowTerms1()
        {
            if (_selectedStore == null || string.IsNullOrEmpty(_selectedStore.store_code))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }
            // Fetches again when nothing is cached, terms1 is empty, or the cache belongs to
            // another store; e.g. cached for store A, user switches to B, so B's terms are loaded.
            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms1))
            {
                TermsData = Helper.GetTermsData(_selectedStore.store_code);
            }
            else
            {
                if(TermsData.store_code != _selectedStore.store_code)
                    TermsData = Helper.GetTermsData(_selectedStore.store_code);
            }

            // The fetch can still yield null or empty text, so the check is repeated before
            // opening the page.
            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms1))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("이용약관", "이용약관 정보가 없습니다.", "Ok");
                return;
            }
            Terms1Page termsPage = new Terms1Page(TermsData);
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).PushAsync(termsPage);
        }

        private void OnShowTerms2()
        {
            if (_selectedStore == null || string.IsNullOrEmpty(_selectedStore.store_code))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }

            // Same caching rule as the first terms, but judged by terms2, so one cached record can
            // serve both pages.
            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms2))
            {
                TermsData = Helper.GetTermsData(_selectedStore.store_code);
            }
            else
            {
                if (TermsData.store_code != _selectedStore.store_code)
                    TermsData = Helper.GetTermsData(_selectedStore.store_code);
            }

            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms2))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("이용약관", "개인정보처리방침 정보가 없습니다.", "Ok");
                return;
            }
            Terms2Page termsPage = new Terms2Page(TermsData);
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).PushAsync(termsPage);
        }


        private async void OnStorePicker()
        {
            

            // The popup is built with the member's company code.
            Store_Si_Do_Gun_Gu storePopup = new Store_Si_Do_Gun_Gu(Constants.LoginCustomer.COM_CD);

            // Pushes only when no popup is open or the top one is a different type, so repeated
            // taps do not stack duplicate store pickers.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0 || Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().GetType() != storePopup.GetType())
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(storePopup);
                // Waits until the popup closes; Item1 tells whether a choice was confirmed and
                // Item2 carries the chosen store code.
                var ret = await storePopup.PopupClosedTask;

                if (ret.Item1)
                {
                    if (!string.IsNullOrEmpty(ret.Item2))
                    {
                        // Looks up the company-filtered list, so a code not in it sets
                        // SelectedStore to null.
                        SelectedStore = MasterStoreList.Where(x => x.store_code == ret.Item2).FirstOrDefault();
                    }
                }
            }
        }

        private async void OnWithdrawal()
        {
            var confirm = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("탈퇴", "멤버십 플러스를 탈퇴 하시겠습니까? 탈퇴 후에는 앱에 접속 할 수 없습니다.", "확인", "닫기");
            if (confirm)
            {
                // An empty ErrMsg counts as success; otherwise the screen stays and Preferences
                // are left untouched.
                var withdrawalResult = Helper.Insert_Withdrawal(Constants.LoginCustomer);
                if (string.IsNullOrEmpty(withdrawalResult.ErrMsg))
                {
                    Preferences.Set("MshpNo", "");
                    Preferences.Set("LoginId", "");
                    Preferences.Set("COM_CD", "");
                    // Clear removes every stored key, so a later constructor finds no member
                    // number and sends the user to login.
                    Preferences.Clear();
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage())
                    {
                        BarBackgroundColor = Color.FromHex("#ffffff"),
                        BarTextColor = Color.Black,
                    };
                }
            }
        }

        /// <summary>
        /// Defaults that the constructor overwrites; they raise no change notification, so the view
        /// reads the values left at construction.
        /// </summary>
        public bool IsPrivate { get; set; } = true;
        public bool IsSMSRcv { get; set; } = true;
        public ChangeMyInfoPageModel()
        {
            try
            {
                string MSHP_NO;

                // With no member number the constructor schedules a switch to login and returns,
                // leaving the list and customer null.
                if (string.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
                {
                    // The page swap is posted to the main thread and so runs after this
                    // constructor has returned.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage())
                        {
                            BarBackgroundColor = Color.FromHex("#ffffff"),
                            BarTextColor = Color.Black,
                        };
                    });
                    return;
                }
                else
                {
                    MSHP_NO = Preferences.Get("MshpNo", "");
                }


                string mem_id = Preferences.Get("LoginId", "");

                MasterStoreList = Helper.GetMasterStore();

                // An empty search result makes FirstOrDefault return null, and the next line
                // throws into the catch below, which signs the user out.
                Constants.LoginCustomer = Helper.GetCustomerSearch(MSHP_NO).FirstOrDefault();
                Constants.LoginCustomer.mem_id = mem_id;

                // Runs over the full list, before the company filter, and stops at the first store
                // whose code matches the join store.
                for (int i = 0; i < MasterStoreList.Count; i++)
                {
                    if (Constants.LoginCustomer.JOIN_STR_ORG_CD == MasterStoreList[i].store_code)
                    {
                        Constants.LoginCustomer.Std_CompanyNM = MasterStoreList[i].company_nm;
                        Constants.LoginCustomer.Std_StoreNM = MasterStoreList[i].store_name;
                        break;
                    }

                }

                // Walks backwards so a removal never shifts an item not yet visited; e.g. with
                // three stores where indexes 2 and 0 belong to other companies, it removes 2 then
                // 0, leaving the former index 1.
                for (int i = MasterStoreList.Count - 1; i >= 0; i--)
                {
                    if (MasterStoreList[i].company_code != Constants.LoginCustomer.COM_CD)
                    {
                        MasterStoreList.Remove(MasterStoreList[i]);
                    }
                }

                // Turns text answers into "1" or "0"; any other value is left unchanged.
                if (Constants.LoginCustomer.SMS_RCV_YN == "수신") { Constants.LoginCustomer.SMS_RCV_YN = "1"; }
                else if (Constants.LoginCustomer.SMS_RCV_YN == "거부" || Constants.LoginCustomer.SMS_RCV_YN == "미수신") { Constants.LoginCustomer.SMS_RCV_YN = "0"; }

                // The normalised record is sent once on load; the returned record is not used
                // here.
                Helper.SetCustomerUpdate(Constants.LoginCustomer);

                ReqCustomer = Constants.LoginCustomer;

                // A CASH_BILL_USE_TP of "0" turns IsPrivate on and anything else off; saving maps
                // the switch back to "0" or "1".
                if (ReqCustomer.CASH_BILL_USE_TP == "0")
                {
                    IsPrivate = true;
                }
                else
                {
                    IsPrivate = false;
                }

                // Both "1" and "수신" count as on; every other value, including null, turns the
                // switch off.
                if (ReqCustomer.SMS_RCV_YN == "1" || ReqCustomer.SMS_RCV_YN == "수신")
                {
                    IsSMSRcv = true;
                }
                else
                {
                    IsSMSRcv = false;
                }

                // SelectedStore stays null when the join code is empty or that store is not in the
                // company-filtered list.
                if (!string.IsNullOrEmpty(ReqCustomer.JOIN_STR_ORG_CD))
                {
                    SelectedStore = MasterStoreList.Where(c => c.store_code == ReqCustomer.JOIN_STR_ORG_CD).FirstOrDefault();
                }

                // Null parts join as empty strings, so "A", null, "C" becomes "A  C" with two
                // spaces.
                Address = string.Join(" ", ReqCustomer.ADDR_1, ReqCustomer.ADDR_2, ReqCustomer.ADDR_3);
            }
            catch
            {
                // Any exception while loading lands here; when both id and member number exist,
                // the push token is cleared on the server by sending an empty one.
                string mem_id = Preferences.Get("LoginId", "");
                string memNo = Preferences.Get("MshpNo", "");
                if (!string.IsNullOrEmpty(mem_id) && !string.IsNullOrEmpty(memNo))
                {
                    var resp = Helper.Update_push_token(mem_id, "");
                }

                if (Preferences.ContainsKey("MshpNo")) { Preferences.Set("MshpNo", ""); }
                if (Preferences.ContainsKey("LoginId")) { Preferences.Set("LoginId", ""); }

                Preferences.Clear();
                Device.BeginInvokeOnMainThread(() =>
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage())
                    {
                        BarBackgroundColor = Color.FromHex("#ffffff"),
                        BarTextColor = Color.Black,
                    };
                });
            }
        }

        private void OnAddressSearch()
        {
            AddrFindPopup findPopup = new AddrFindPopup();
            // The handler is attached to each new popup instance, so results from one search
            // update this model once.
            findPopup.OnFindAddressCompleted += AddrFindPopup_OnFindAddressCompleted;
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Xamarin.Forms.Application.Current.MainPage.Navigation, findPopup);
        }

        private void AddrFindPopup_OnFindAddressCompleted(object sender, AddressCLS e)
        {
            var ret = e;
            Address = ret.roadAddr;
            // ReqCustomer must already be loaded; the city, district and a joined local part are
            // stored separately while Address shows the road address.
            ReqCustomer.ADDR_1 = ret.siNm;
            ReqCustomer.ADDR_2 = ret.sggNm;
            // The three parts are concatenated with no separator between them.
            ReqCustomer.ADDR_3 = ret.emdNm + ret.liNm + ret.lnbrMnnm;
            ReqCustomer.ZIP_CD = ret.zipNo;
            ReqCustomer.ADDR_TP = "0";
        }

        private async void OnChangeMyInfo()
        {
             // The name is the only field checked before saving.
             if (string.IsNullOrEmpty(reqCustomer.MSHP_NM))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("입력오류", "이름을 입력 해주세요.", "Ok");
                return;
            }
            // With no store selected the member's join store stays as it is.
            if (_selectedStore != null)
            {
                ReqCustomer.JOIN_STR_ORG_CD = _selectedStore.store_code;
            }

            // Maps the two switches back to the server codes read in the constructor.
            if (IsPrivate)
            {
                ReqCustomer.CASH_BILL_USE_TP = "0";
            }
            else
            {
                ReqCustomer.CASH_BILL_USE_TP = "1";
            }
            if (IsSMSRcv)
            {
                ReqCustomer.SMS_RCV_YN = "1";
            }
            else
            {
                ReqCustomer.SMS_RCV_YN = "0";
            }
            // These status codes are set on every save, replacing any ADDR_TP the address handler
            // set.
            ReqCustomer.Withdrawal = "1";
            ReqCustomer.CUST_STAT_TP = "1";
            ReqCustomer.ADDR_TP = "1";

            // The server's returned record becomes the shared customer; member number, id and
            // password are then copied from the edited record onto it before CustomerEditByMobile
            // sends it.
            Constants.LoginCustomer = Helper.SetCustomerUpdate(reqCustomer);
            Constants.LoginCustomer.MSHP_NO = reqCustomer.MSHP_NO;
            Constants.LoginCustomer.mem_id = reqCustomer.mem_id;
            Constants.LoginCustomer.Mem_pw = reqCustomer.Mem_pw;
            Constants.LoginCustomer.CUST_STAT_TP = "1";
            Helper.CustomerEditByMobile(Constants.LoginCustomer);
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("회원정보수정", "수정이 완료되었습니다.", "Ok");
            // Returns to the previous page only after the success alert is dismissed.
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
