/*
 * Drives a delivery request form for the logged-in member. The constructor loads the member and
 * store names into the shared Constants.LoginCustomer, prefills a DeliveryRequestModel from them
 * and offers three dates starting today. Picking a date asks Helper for that store's time slots
 * and marks full or too-soon slots as closed. Scanning a receipt barcode fills ReceiptNum, and the
 * address popup fills the road address and zip code. OnDeliveryRequest then fills derived fields,
 * validates them in a fixed order, submits through Helper.SetStoreDeliveryDetail and pops the page
 * when the reply is "ok".
 */
using MemberShip.Barcode;
using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Popups;
using MemberShip.Util;
using MemberShip.Views;
using Plugin.Permissions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class DeliveryRequestPageModel : BaseViewModel
    {
        private DeliveryRequestModel _requestModel;
        /// <summary>
        /// Expression-bodied, so every read of this property builds a new Command bound to
        /// OnAddressSearch; the same holds for the other command properties below.
        /// </summary>
        public ICommand AddressSearchCommand => new Command(OnAddressSearch);
        public DeliveryRequestModel RequestModel
        {
            get => _requestModel;
            set
            {
                _requestModel = value;
                OnPropertyChanged(nameof(RequestModel));
            }
        }

        private Customer customer;

        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged(nameof(Customer));
            }
        }

        private List<DeliveryTime> deliveryTimes;

        public List<DeliveryTime> DeliveryTimes
        {
            get { return deliveryTimes; }
            set
            {
                deliveryTimes = value;
                OnPropertyChanged(nameof(DeliveryTimes));
            }
        }

        private List<DeliveryDate> deliveryDates;

        public List<DeliveryDate> DeliveryDates
        {
            get { return deliveryDates; }
            set
            {
                deliveryDates = value;
                OnPropertyChanged(nameof(DeliveryDates));
            }
        }



        /// <summary>
        /// Chosen delivery date; the constructor writes this field directly, so the setter's slot
        /// loading only runs once the user picks a date.
        /// </summary>
        DeliveryDate _selected_DT;
        public DeliveryDate Selected_DT
        {
            get { return _selected_DT; }
            set
            {
                _selected_DT = value;

                // Reloads the slot list for the member's join store and the chosen date's yyyyMMdd
                // value, then passes it through GetStoreDeliveryTime so closed slots carry the 마감
                // suffix before they are shown.
                DeliveryTimes = GetStoreDeliveryTime(Helper.GetStoreDeliveryTime(Customer.JOIN_STR_ORG_CD, _selected_DT.DeliveryDate_Value));
                OnPropertyChanged(nameof(Selected_DT));
            }
        }
          
        /// <summary>
        /// Chosen time slot; OnDeliveryRequest rejects it if its TT_NM contains 마감 and otherwise
        /// copies its TT into the request.
        /// </summary>
        DeliveryTime _selected_TT;
        
        public DeliveryTime Selected_TT
        {
            get { return _selected_TT; }
            set
            {
                _selected_TT = value;

                OnPropertyChanged(nameof(Selected_TT));
            }
        }

        private string address;
         
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }


        public ICommand DeliveryRequestCommand => new Command(OnDeliveryRequest);

        public ICommand ScanCommand => new Command(OnScanCommand);




        public DeliveryRequestPageModel()
        {
            // Both values fall back to an empty string when the preference key is absent.
            var MshpNo = Preferences.Get("MshpNo", "");
            var LoginId = Preferences.Get("LoginId", "");

            #region 회원정보 
            // Sets the shared Constants.LoginCustomer, which OnDeliveryRequest and the other page
            // models read later; it takes the first customer returned for the stored membership
            // number.
            Constants.LoginCustomer = Helper.GetCustomerSearch(MshpNo).FirstOrDefault();
            Constants.LoginCustomer.mem_id = LoginId;
            var list = Helper.GetMasterStore();
            // Linear scan of the master store list for the member's join store code; the first
            // match copies the company and store names and stops, and with no match those names
            // stay as they were.
            for (int i = 0; i < list.Count; i++)
            {
                if (Constants.LoginCustomer.JOIN_STR_ORG_CD == list[i].store_code)
                {
                    Constants.LoginCustomer.Std_CompanyNM = list[i].company_nm;
                    Constants.LoginCustomer.Std_StoreNM = list[i].store_name;
                    break;
                }
            }
            #endregion

            this.RequestModel = new DeliveryRequestModel();
            this.Customer = Constants.LoginCustomer;


            this.RequestModel.DELI_NM = this.Customer.MSHP_NM;
            this.RequestModel.DELI_MOB_NO = this.Customer.MOB_NO;

            // The three address parts are joined with single spaces, so an empty part leaves an
            // extra space in the string.
            this.RequestModel.DELI_ADDR = $"{this.Customer.ADDR_1} {this.Customer.ADDR_2} {this.Customer.ADDR_3}";
            this.RequestModel.DELI_ADDR_DTL = this.Customer.DTL_ADDR;
            this.RequestModel.DELI_ADDR_TP = this.Customer.ADDR_TP;
            this.RequestModel.DELI_ZIP_CD = this.Customer.ZIP_CD;

            // DELI_DT and TT here are only defaults; OnDeliveryRequest overwrites both from the
            // selected date and time slot before submitting.
            this.RequestModel.DELI_DT = DateTime.Now.ToString("yyyy-MM-dd");

            this.RequestModel.TT = "15";
 
            // Offers today, tomorrow and the day after, each with a dash-separated display string
            // and a compact yyyyMMdd value, which is what Helper and the request receive.
            this.DeliveryDates = new List<DeliveryDate>();
            this.DeliveryDates.Add(new DeliveryDate() { DeliveryDate_Display = DateTime.Now.ToString("yyyy-MM-dd"), DeliveryDate_Value = DateTime.Now.ToString("yyyyMMdd") });
            this.DeliveryDates.Add(new DeliveryDate() { DeliveryDate_Display = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), DeliveryDate_Value = DateTime.Now.AddDays(1).ToString("yyyyMMdd") });
             this.DeliveryDates.Add(new DeliveryDate() { DeliveryDate_Display = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd"), DeliveryDate_Value = DateTime.Now.AddDays(2).ToString("yyyyMMdd") });

            _selected_DT = DeliveryDates[0];
        }

        /// <summary>
        /// Marks slots that cannot be booked by appending " - 마감" to TT_NM and returns the same
        /// list it was given, changed in place. A slot is closed when its order count has reached
        /// its limit, or, for slots dated today only, when its start is less than 200 ahead of now
        /// in HHMM-style arithmetic.
        /// </summary>
        public List<DeliveryTime> GetStoreDeliveryTime(List<DeliveryTime> Items)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                int Limitnum = Function_Util.ConvertInt(Items[i].OrderLimit);
                int OrderCnt = Function_Util.ConvertInt(Items[i].OrderCnt);
                if (Limitnum <= OrderCnt)
                {
                    Items[i].TT_NM = Items[i].TT_NM + " - " + "마감";
                }
                else
                {
                    if (Items[i].NowDate == DateTime.Now.ToString("yyyyMMdd"))
                    {
                        // TT with "00" appended gives the slot start, e.g. TT "15" gives 1500, and
                        // the current hour and minute codes joined give now. With now at 1330,
                        // 1500 − 1330 = 170, which is below 200, so the slot closes; a slot
                        // already past gives a negative difference and closes too.
                        if (Function_Util.ConvertInt(Items[i].TT.ToString() + "00") - Function_Util.ConvertInt(Function_Util.ConvertCode(DateTime.Now.Hour.ToString(), 2) + Function_Util.ConvertCode(DateTime.Now.Minute.ToString(), 2)) < 200)
                        {
                            Items[i].TT_NM = Items[i].TT_NM + " - " + "마감";
                        }
                    }
                }

            }            

            return Items;
        }




        /// <summary>
        /// Runs on the request command. It checks the receipt number, derives the store code from
        /// it and fills fixed and default fields, then validates each field in turn, stopping at
        /// the first failure with an alert.
        /// </summary>
        private async void OnDeliveryRequest()
        {
            if (string.IsNullOrEmpty(RequestModel.ReceiptNum))
            {
                await Application.Current.MainPage.DisplayAlert("영수증확인", "영수증 번호를 확인해주세요", "Ok");
                return;
            }


            // The delivery store comes from the receipt number alone, so it must be set before the
            // DELI_STORE check further down.
            RequestModel.DELI_STORE = Helper.GetReciptNoStoreCode(RequestModel.ReceiptNum);

            RequestModel.MSHP_NO = Constants.LoginCustomer.MSHP_NO;

            // Overwrites any name edited on the form with the member's registered name.
            RequestModel.DELI_NM = Customer.MSHP_NM;


            // Blank counts become "0" and a blank memo becomes "", so Helper never receives null
            // for these fields; the later quantity check still requires one count to be non-zero.
            RequestModel.DELI_BOX_CNT = (RequestModel.DELI_BOX_CNT == null) ? "0" : RequestModel.DELI_BOX_CNT;
            RequestModel.DELI_PACK_CNT = (RequestModel.DELI_PACK_CNT == null) ? "0" : RequestModel.DELI_PACK_CNT;
  
            RequestModel.DELI_MEMO_DTL = (RequestModel.DELI_MEMO_DTL == null) ? "" : RequestModel.DELI_MEMO_DTL;

            RequestModel.Regist_KBN = "PointApp";


            if (string.IsNullOrEmpty(RequestModel.ReceiptNum))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "영수증번호가 없습니다. 바코드 스캔을 실행하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(RequestModel.DELI_MOB_NO))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "핸드폰번호를 입력하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(RequestModel.DELI_STORE))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "배송점포 코드오류(바코드)", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(RequestModel.MSHP_NO))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "회원정보가 없습니다. ", "Ok");
                return;
            }

            if (_selected_DT == null)
            {
                await Application.Current.MainPage.DisplayAlert("오류", "배송날짜를 선택해주세요 ", "Ok");
                return;
            }
            else
            {
                // The selected date's yyyyMMdd value replaces the dash-formatted default set in
                // the constructor.
                RequestModel.DELI_DT = _selected_DT.DeliveryDate_Value;
            }


            if (_selected_TT == null)
            {
                await Application.Current.MainPage.DisplayAlert("오류", "배송시간을 선택해주세요 ", "Ok");
                return;
            }
            else
            {
                // The 마감 text is the marker added by GetStoreDeliveryTime, so this rejects full or
                // too-soon slots.
                if (_selected_TT.TT_NM.Contains("마감"))
                {
                    await Application.Current.MainPage.DisplayAlert("오류", "마감된 배송 시간을 선택했습니다.", "Ok");
                    return;
                }
                else
                {
                    RequestModel.TT = _selected_TT.TT;
                }
            }


            if (string.IsNullOrEmpty(RequestModel.DELI_NM))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "고객명을 입력하세요 ", "Ok");
                return;
            }
            if (string.IsNullOrEmpty(RequestModel.DELI_MOB_NO))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "연락처를 입력하세요 ", "Ok");
                return;
            }
            // Both the road address and the detail address are required; the address popup fills
            // only the road address.
            if (string.IsNullOrEmpty(RequestModel.DELI_ADDR) || string.IsNullOrEmpty(RequestModel.DELI_ADDR_DTL))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "주소정보를 정확히 입력하세요 ", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(RequestModel.DELI_ZIP_CD))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "우편번호가 잘못되었습니다.", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(RequestModel.DELI_ADDR_TP))
            {
                await Application.Current.MainPage.DisplayAlert("오류", "주소구분오류", "Ok");
                return;
            }

            // Passes only when at least one of the box and bag counts converts to a non-zero
            // number, e.g. box "0" and pack "2" passes.
            if (Function_Util.ConvertInt(RequestModel.DELI_BOX_CNT) == 0 && Function_Util.ConvertInt(RequestModel.DELI_PACK_CNT) == 0)
            {
                await Application.Current.MainPage.DisplayAlert("오류", "박스수량, 봉지수량 둘중하나는 입력하여야 합니다.", "Ok");
                return;
            }


            // The reply is a string: exactly "ok" means success, and any other text is shown to
            // the user as the error.
            var result = Helper.SetStoreDeliveryDetail(RequestModel);

            if (result == "ok")
            {
                await Application.Current.MainPage.DisplayAlert("Menu", "배달 요청이 되었습니다.", "Ok");

                // Leaves the request page after the confirmation alert is dismissed.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("오류", result, "Ok");
            }
        }
         
        /// <summary>
        /// Opens the address search popup and listens for its completion event; the push is not
        /// awaited.
        /// </summary>
        private void OnAddressSearch()
        {
            var addrFindPopup = new AddrFindPopup();
            addrFindPopup.OnFindAddressCompleted += AddrFindPopup_OnFindAddressCompleted;
            Application.Current.MainPage.Navigation.PushPopupAsync(addrFindPopup);
        }

        
        /// <summary>
        /// Copies the chosen road address and zip code and sets address type "0"; the detail
        /// address keeps whatever the user entered.
        /// </summary>
        private void AddrFindPopup_OnFindAddressCompleted(object sender, AddressCLS e)
        {
            var findAddress = (e);
            RequestModel.DELI_ADDR = findAddress.roadAddr;
            RequestModel.DELI_ZIP_CD = findAddress.zipNo;
            RequestModel.DELI_ADDR_TP = "0";
        }

        /// <summary>
        /// Asks for camera permission when needed and opens the barcode page only if it is granted;
        /// otherwise it shows an alert.
        /// </summary>
        private async void OnScanCommand()
        {
            var permission = new CameraPermission(CrossPermissions.Current);

            if (await permission.RequestCameraPermissionIfNeeded())
            {
                var bcScanPage = new BarcodePageView();
                bcScanPage.OnDetected += BarcodePageView_OnDetected;
                await Application.Current.MainPage.Navigation.PushAsync(bcScanPage);
            }
            else
                await Application.Current.MainPage.DisplayAlert("오류", "카메라 접근 권한 없음", "확인");
        }

         
        /// <summary>
        /// The decoded barcode text becomes the receipt number, replacing any earlier value.
        /// </summary>
        private void BarcodePageView_OnDetected(object sender, string e)
        {
            RequestModel.ReceiptNum = e;
        }
    }
}
