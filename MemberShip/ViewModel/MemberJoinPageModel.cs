/*
 * Drives the sign-up form. The user picks a home store, requests an SMS code for the mobile number
 * and confirms it, then fills in address, password and consents and submits. Choosing a store
 * writes JOIN_STR_ORG_CD into the shared Customer, and sending the code, the terms pages and
 * submission each require it first. Confirming the code also looks up existing records for the
 * number; picking one either prefills the form, links the old membership number to a mobile login,
 * or sends the user to login. OnMemberJoin rechecks every rule before Helper inserts the member
 * and the page is popped.
 */
using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Popups;
using MemberShip.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class MemberJoinPageModel : BaseViewModel
    {
        /// <summary>
        /// Six-digit code last sent by SMS; it stays empty until OnCertificationNumber runs, and
        /// both confirmation and submission reject an empty code.
        /// </summary>
        String smsCode = "";
        /// <summary>
        /// Number whose code was confirmed in OnCertificationNumberConfirm; OnMemberJoin refuses to
        /// submit if Customer.MOB_NO has changed since then, which forces a new verification.
        /// </summary>
        String SendPhoneNum = String.Empty;
        /// <summary>
        /// Number the current smsCode was sent to, so a code cannot be confirmed for a different
        /// number typed in afterwards.
        /// </summary>
        String SmsPhoneNum = String.Empty;
        private Customer customer;
        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }

        private MemberJoinModel memberJoin;
        public MemberJoinModel MemberJoin
        {
            get { return memberJoin; }
            set
            {
                memberJoin = value;
                OnPropertyChanged("MemberJoin");
            }
        }


        String address;

        public String Address
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        ObservableCollection<MasterStoreModel> _masterStoreList;
        public ObservableCollection<MasterStoreModel> MasterStoreList
        {
            get { return _masterStoreList; }
            set
            {
                _masterStoreList = value;
                OnPropertyChanged("MasterStoreList");
            }
        }

        MasterStoreModel _selectedStore;
        public MasterStoreModel SelectedStore
        {
            get { return _selectedStore; }
            set
            {
                _selectedStore = value;
                if (Customer != null)
                {
                    // The store code copied here is what the SMS, terms and submit steps actually
                    // check; a store chosen while Customer is null leaves JOIN_STR_ORG_CD unset.
                    Customer.JOIN_STR_ORG_CD = _selectedStore.store_code;
                }
                OnPropertyChanged("SelectedStore");
            }
        }

        bool _isTotalTerms;
        public bool IsTotalTerms
        {
            get { return _isTotalTerms; }
            set
            {
                _isTotalTerms = value;
                // Only a true value cascades: checking the master box checks both terms, while
                // unchecking it leaves IsTerms1 and IsTerms2 as they are.
                if (_isTotalTerms == true)
                {
                    IsTerms1 = true;
                    IsTerms2 = true;
                }
                OnPropertyChanged("IsTotalTerms");
            }
        }

        bool _isTerms1 = false;
        public bool IsTerms1
        {
            get { return _isTerms1; }
            set
            {
                _isTerms1 = value;
                OnPropertyChanged("IsTerms1");
            }
        }

        bool _isTerms2 = false;
        public bool IsTerms2
        {
            get { return _isTerms2; }
            set
            {
                _isTerms2 = value;
                OnPropertyChanged("IsTerms2");
            }
        }

        /// <summary>
        /// Terms text for one store, shared by both terms pages so that loading one can serve the
        /// other; it is reloaded when the needed text is empty or store_code differs from the
        /// chosen store.
        /// </summary>
        public TermsData _termsData = null;
        public TermsData TermsData
        {
            get { return _termsData; }
            set
            {
                _termsData = value;
                OnPropertyChanged("TermsData");
            }
        }




        public MemberJoinPageModel()
        {
            // Starts with a blank customer and form, and loads the store list synchronously so a
            // customer's store can later be matched against it.
            Customer = new Customer();
            MemberJoin = new MemberJoinModel();
            MasterStoreList = Helper.GetMasterStore();
        }

        public ICommand AddressSearchCommand
        {
            get
            {
                // Each command getter builds a new Command on every access instead of caching one.
                return new Command(OnAddressSearch);
            }
        }

        public ICommand CertificationNumberCommand
        {
            get
            {
                return new Command(OnCertificationNumber);
            }
        }

        public ICommand CertificationNumberConfirmCommand
        {
            get
            {
                return new Command(OnCertificationNumberConfirm);
            }
        }


        public ICommand ShowTerms1Command
        {
            get
            {
                return new Command(OnShowTerms1);
            }
        }

        public ICommand ShowTerms2Command
        {
            get
            {
                return new Command(OnShowTerms2);
            }
        }

        public ICommand MemberJoinCommand
        {
            get
            {
                return new Command(OnMemberJoin);
            }
        }


        void OnAddressSearch()
        {
            AddrFindPopup popup = new AddrFindPopup();
            // The chosen address arrives through this event rather than a return value, so the
            // form changes only when the popup raises it.
            popup.OnFindAddressCompleted += AddrFindPopup_OnFindAddressCompleted;
            Application.Current.MainPage.Navigation.PushPopupAsync(popup);
        }
        private void AddrFindPopup_OnFindAddressCompleted(object sender, AddressCLS e)
        {
            AddressCLS addressCLS = e;
            Address = addressCLS.roadAddr;
            Customer.ADDR_1 = addressCLS.siNm;
            Customer.ADDR_2 = addressCLS.sggNm;
            // The town, village and lot-number parts are joined with no separator; for example,
            // parts "A", "" and "12" give "A12".
            Customer.ADDR_3 = addressCLS.emdNm + addressCLS.liNm + addressCLS.lnbrMnnm;
            Customer.ZIP_CD = addressCLS.zipNo;
            Customer.ADDR_TP = "0";
        }
        

        /// <summary>
        /// Same mapping as the popup handler, except that ZIP_CD is left unchanged.
        /// </summary>
        void OnAuthenticationChanged(AddressCLS juso)
        {
            Address = juso.roadAddr;
            Customer.ADDR_1 = juso.siNm;
            Customer.ADDR_2 = juso.sggNm;
            Customer.ADDR_3 = juso.emdNm + juso.liNm + juso.lnbrMnnm;
            Customer.ADDR_TP = "0";
        }
        async void OnCertificationNumberConfirm()
        {
            // Fails if no code was sent, if the entered code differs, or if the number was edited
            // after sending; a code sent to one number is rejected once the field holds another
            // number, even when the digits match.
            if (string.IsNullOrEmpty(smsCode) || memberJoin.CertificationNumber != smsCode || SmsPhoneNum != Customer.MOB_NO)
            {
                await App.Current.MainPage.DisplayAlert("인증번호에러", "인증번호를 확인해주세요", "Ok");
                return;
            }
            // Recorded only after a match, because OnMemberJoin compares against it.
            SendPhoneNum = Customer.MOB_NO;
            await App.Current.MainPage.DisplayAlert("인증번호확인", "인증번호를 확인되었습니다.", "Ok");

            // The null-conditional keeps a null search result from throwing; a null or empty list
            // skips the existing-account popup and leaves a plain new sign-up.
            List<Customer> oSearchCustomers = Helper.GetCustomerSearch(Customer.MOB_NO)?.ToList();

            if (oSearchCustomers != null && oSearchCustomers.Any())
            {
                await App.Current.MainPage.DisplayAlert("가입정보", "이미 가입된 정보가 존재합니다. 사용할 ID를 선택하세요", "Ok");
                SelectUserPopup popup = new SelectUserPopup(oSearchCustomers);
                popup.OnSelectUser += SelectUserPopup_OnSelectUser;
                await App.Current.MainPage.Navigation.PushPopupAsync(popup);
            }
        }
        async void OnCertificationNumber()
        {

            // A home store must be chosen first, the same precondition the terms pages and
            // submission enforce.
            if (string.IsNullOrEmpty(Customer.JOIN_STR_ORG_CD))
            {
                await App.Current.MainPage.DisplayAlert("오류", "단골매장을 먼저 선택해주세요!", "Ok");
                return;
            }

            if (!string.IsNullOrEmpty(Customer.MOB_NO))
            {
                // Four bytes from the cryptographic generator become an unsigned integer, reduced
                // modulo 1,000,000 and zero-padded to six digits; for example, 4294967295 gives
                // "967295" and 42 gives "000042".
                byte[] randomBytes = new byte[4];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(randomBytes);
                }
                int rNum = (int)(BitConverter.ToUInt32(randomBytes, 0) % 1000000);
                smsCode = rNum.ToString("000000");
                // Binds the code to this exact number for the check in
                // OnCertificationNumberConfirm.
                SmsPhoneNum = Customer.MOB_NO;
                Helper.SendSMS(new SendSMSData
                {
                    PhoneNum = Customer.MOB_NO,
                    Msg = "[" + smsCode + "]전송된 인증번호를 입력하세요"
                });
                await App.Current.MainPage.DisplayAlert("문자전송완료", "문자전송이 완료되었습니다.", "Ok");
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("문자전송", "핸드폰번호를 입력해주세요", "Ok");
            }
        }

        /// <summary>
        /// Handles the record the user picked among existing accounts for the verified number; a
        /// null record or an empty MSHP_NO does nothing, and the literal sentinel value in MSHP_NO
        /// ends the handler with no change.
        /// </summary>
        private async void SelectUserPopup_OnSelectUser(object sender, Customer e)
        {
            if (e != null && !string.IsNullOrEmpty(e.MSHP_NO))
            {
                if (e.MSHP_NO == "취소")
                {
                    return;
                }

                Customer customer = e;

                // The login-by-mobile lookup decides the path: a status other than "success" means
                // no mobile login yet, so the form is prefilled; a success with no membership
                // number links the old membership; otherwise the user is sent to login.
                Customer SelectCustomer = Helper.LoginIdSearchByMobile(customer.MOB_NO);

                if (SelectCustomer.status != "success")
                {
                    // The name comes from the record's SearchKeyword trimmed at both ends; the
                    // next line replaces the whole bound Customer, so values typed earlier into
                    // Customer fields are dropped.
                    customer.MSHP_NM = customer.SearchKeyword.TrimEnd().TrimStart();

                    Customer = customer;
                    Address = customer.ADDR_1 + " " + customer.ADDR_2 + " " + customer.ADDR_3;
                    // A fresh form object is built so the gender choice follows GEND_TP ("0" male,
                    // "1" female, anything else neither), while the address, code, password and
                    // the IsPrivate and IsSMSRcv flags typed so far are carried over.
                    MemberJoinModel memberJoin = new MemberJoinModel();
                    if (Customer.GEND_TP == "0")
                    {
                        memberJoin.IsMale = true; memberJoin.IsFeMale = false;
                    }
                    else if (Customer.GEND_TP == "1")
                    {
                        memberJoin.IsMale = false; memberJoin.IsFeMale = true;
                    }
                    else
                    {
                        memberJoin.IsMale = false; memberJoin.IsFeMale = false;
                    }

                    memberJoin.Address = MemberJoin.Address;
                    memberJoin.CertificationNumber = MemberJoin.CertificationNumber;
                    memberJoin.IsPrivate = MemberJoin.IsPrivate;
                    memberJoin.IsSMSRcv = MemberJoin.IsSMSRcv;
                    memberJoin.Password = MemberJoin.Password;
                    memberJoin.PasswordConfirm = MemberJoin.PasswordConfirm;
                    MemberJoin = memberJoin;

                    // Reselects the matching store so the picker shows the record's store, and
                    // SelectedStore's setter writes the same code back into the new Customer; if
                    // nothing matches, the previous selection stays.
                    for (int i = 0; i < MasterStoreList.Count; i++)
                    {
                        if (MasterStoreList[i].store_code == customer.JOIN_STR_ORG_CD)
                        {
                            SelectedStore = MasterStoreList[i];
                            break;
                        }
                    }
                }
                else if (String.IsNullOrEmpty(SelectCustomer.MSHP_NO) == true)
                {
                    // Copies the picked record's membership number, id and card number onto the
                    // mobile account before the update; any status other than the literal "false"
                    // counts as success.
                    SelectCustomer.MSHP_NO = customer.MSHP_NO;
                    SelectCustomer.mem_id = customer.mem_id;
                    SelectCustomer.MSHP_CARD_NO = customer.MSHP_CARD_NO;

                    ResponseData responseData = Helper.CustomerEditByMobile(SelectCustomer);
                    if (responseData.status != "false")
                    {
                        await App.Current.MainPage.DisplayAlert("가입완료", "이전 회원번호로 회원승인이 되었습니다.", "Ok");
                        LoginPage loginPage = new LoginPage();
                        await (App.Current.MainPage as NavigationPage).PushAsync(loginPage, true);
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("확인필요", responseData.msg, "Ok");
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("페이지이동", "이미 가입된 정보가 있어 로그인페이지로 이동합니다.", "Ok");

                    LoginPage loginPage = new LoginPage();
                    await (App.Current.MainPage as NavigationPage).PushAsync(loginPage, true);
                }
            }
        }


        /// <summary>
        /// Shows the usage terms for the chosen store and fetches them only when the cached data
        /// lacks terms1 or belongs to another store; the alerts and navigation here are not
        /// awaited.
        /// </summary>
        void OnShowTerms1()
        {
            if (string.IsNullOrEmpty(Customer.JOIN_STR_ORG_CD))
            {
                App.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }

            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms1))
            {
                TermsData = Helper.GetTermsData(Customer.JOIN_STR_ORG_CD);
            }
            else if (TermsData.store_code != Customer.JOIN_STR_ORG_CD)
            {
                TermsData = Helper.GetTermsData(Customer.JOIN_STR_ORG_CD);
            }

            // Checked again after fetching, because GetTermsData may return null or data without
            // this text.
            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms1))
            {
                App.Current.MainPage.DisplayAlert("이용약관", "이용약관 정보가 없습니다.", "Ok");
                return;
            }

            Terms1Page terms1 = new Terms1Page(TermsData);
            (App.Current.MainPage as NavigationPage).PushAsync(terms1, true);
        }

        /// <summary>
        /// Mirror of OnShowTerms1 for terms2, sharing the same TermsData cache.
        /// </summary>
        void OnShowTerms2()
        {

            if (string.IsNullOrEmpty(Customer.JOIN_STR_ORG_CD))
            {
                App.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }

            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms2))
            {
                TermsData = Helper.GetTermsData(Customer.JOIN_STR_ORG_CD);
            }
            else if (TermsData.store_code != Customer.JOIN_STR_ORG_CD)
            {
                TermsData = Helper.GetTermsData(Customer.JOIN_STR_ORG_CD);
            }

            if (TermsData == null || string.IsNullOrEmpty(TermsData.terms2))
            {
                App.Current.MainPage.DisplayAlert("이용약관", "개인정보처리방침 정보가 없습니다.", "Ok");
                return;
            }

            Terms2Page terms2 = new Terms2Page(TermsData);
            (App.Current.MainPage as NavigationPage).PushAsync(terms2, true);
        }

        /// <summary>
        /// Validates in a fixed order and stops at the first failure with an alert, then fills
        /// derived fields and submits; no alert is awaited, so the final PopAsync runs while the
        /// success alert is still showing.
        /// </summary>
        void OnMemberJoin()
        {
            if (string.IsNullOrEmpty(Customer.MSHP_NM) || string.IsNullOrEmpty(Customer.MSHP_NM))
            {
                App.Current.MainPage.DisplayAlert("이름확인", "이름을 입력해주세요", "Ok");
                return;
            }
            if (string.IsNullOrEmpty(Customer.BIRTHDAY))
            {
                // A null birthday is normalised to an empty string before submission.
                Customer.BIRTHDAY = "";
            }

            // Rechecked here because the code field can still be edited after confirmation.
            if (string.IsNullOrEmpty(smsCode) || memberJoin.CertificationNumber != smsCode)
            {
                App.Current.MainPage.DisplayAlert("인증번호확인", "인증번호를 확인해주세요", "Ok");
                return;
            }

            // SendPhoneNum is set only by a successful confirmation, so this also rejects a form
            // that was never confirmed or whose number changed afterwards.
            if (SendPhoneNum != Customer.MOB_NO)
            {
                App.Current.MainPage.DisplayAlert("인증번호확인", "재인증 받아주세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(MemberJoin.Password) || string.IsNullOrEmpty(MemberJoin.PasswordConfirm))
            {
                App.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호(확인)을 모두 입력해주세요", "Ok");
                return;
            }

            if (MemberJoin.Password != MemberJoin.PasswordConfirm)
            {
                App.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호가 일치하지 않습니다.", "Ok");
                return;
            }
            // Length is checked before the pattern so that short passwords get this specific
            // message.
            if (MemberJoin.Password.Length < 6)
            {
                App.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는 6글자 이상 이어야 합니다.", "Ok");
                return;
            }

            if (IsPwdValidation(MemberJoin.Password) == false)
            {
                App.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는에는 영문자,특수문자가 각각1글자 이상은 포함 되어야 합니다.", "Ok");
                return;
            }
            if (string.IsNullOrEmpty(Address))
            {
                App.Current.MainPage.DisplayAlert("주소확인", "주소정보를 정확히 입력하세요 ", "Ok");
                return;
            }
            if (string.IsNullOrEmpty(Customer.JOIN_STR_ORG_CD))
            {
                App.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }
            if (IsTerms1 == false || IsTerms2 == false)
            {
                App.Current.MainPage.DisplayAlert("약관확인", "이용약관에 동의하셔야 합니다.", "Ok");
                return;
            }

            // The cash-bill use type is "1" only when a cash-bill number is present and IsPrivate
            // is false; otherwise it is "0".
            if (string.IsNullOrEmpty(Customer.CASH_BILL_SCPOS_NO))
            {
                Customer.CASH_BILL_USE_TP = "0";
            }
            else if (MemberJoin.IsPrivate == true)
            {
                Customer.CASH_BILL_USE_TP = "0";
            }
            else
            {
                Customer.CASH_BILL_USE_TP = "1";
            }
            if (MemberJoin.IsMale) Customer.GEND_TP = "0";
            else if (MemberJoin.IsFeMale) Customer.GEND_TP = "1";
            else Customer.GEND_TP = "";

            if (MemberJoin.IsSMSRcv) Customer.SMS_RCV_YN = "1";
            else Customer.SMS_RCV_YN = "0";

            // The mobile number doubles as the login id, and the device push token from Constants
            // is stored with the record.
            Customer.mem_id = Customer.MOB_NO;
            Customer.Mem_pw = MemberJoin.Password;
            Customer.push_token = Constants.FirebaseToken;

            // A new person (no MSHP_NO) is inserted as a customer first and then given a mobile
            // login; a customer prefilled from an existing record only gets the mobile login. A
            // non-empty ErrMsg or a status of "false" stops before the success alert.
            if (string.IsNullOrEmpty(Customer.MSHP_NO) == true)
            {
                Customer customer = Helper.SetCustomerInsert(Customer);
                if (string.IsNullOrEmpty(customer.ErrMsg) == false)
                {
                    App.Current.MainPage.DisplayAlert("회원가입에러", customer.ErrMsg, "Ok");
                    return;
                }
                ResponseData responseData = Helper.SetCustomerInsertByMobile(Customer);
                if (responseData.status == "false")
                {
                    App.Current.MainPage.DisplayAlert("확인필요", responseData.msg, "Ok");
                    return;
                }
            }
            else
            {
                ResponseData responseData = Helper.SetCustomerInsertByMobile(Customer);
                if (responseData.status == "false")
                {
                    App.Current.MainPage.DisplayAlert("확인필요", responseData.msg, "Ok");
                    return;
                }
            }

            App.Current.MainPage.DisplayAlert("회원가입완료", "회원가입이 완료되었습니다.5분후 사용이 가능합니다. 로그인 화면으로 이동합니다.", "Ok");
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Requires 6 to 13 characters with at least one lowercase letter, one digit and one of
        /// #?!@$%^&amp;*-; "abc12!" passes and "abcdef!" fails for lack of a digit. Uppercase
        /// letters are allowed but do not satisfy the letter rule.
        /// </summary>
        public bool IsPwdValidation(string pwd)
        {
            Regex regex = new Regex(@"^(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]).{6,13}$", RegexOptions.IgnorePatternWhitespace);
            return regex.IsMatch(pwd);
        }
    }
}
