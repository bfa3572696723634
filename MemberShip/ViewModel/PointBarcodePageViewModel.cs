/*
 * Lets the customer fill in a receipt number by scanning a barcode and then claim points for it.
 * Scanning asks for camera permission, opens a scanner page and writes the detected text into
 * PointBarcodeInfo.ReceiptNumber. Accumulation accepts only receipts whose store code, derived by
 * Helper from the number, equals the customer's home store, and then reports the server result.
 */
using MemberShip.Barcode;
using MemberShip.Data;
using MemberShip.Model;
using MemberShip.Views;
using Plugin.Permissions;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class PointBarcodePageViewModel : BaseViewModel
    {
        PointBarcodeModel _pointBarcodeInfo;


        public PointBarcodePageViewModel()
        {
            Customer = Constants.LoginCustomer;
            PointBarcodeInfo = new PointBarcodeModel();
        }

        public ICommand PointAccCommand
        {
            get
            {
                return new Command(OnPointAccumulateCommand);
            }
        }

        public ICommand ScanCommand
        {
            get
            {
                return new Command(OnScanCommand);
            }
        }

        public PointBarcodeModel PointBarcodeInfo
        {
            get
            {
                return _pointBarcodeInfo;
            }
            set
            {
                _pointBarcodeInfo = value;
                OnPropertyChanged("PointBarcodeInfo");
            }

        }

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


        async void OnPointAccumulateCommand()
        {

            // A receipt from any other store is rejected without the saving call; an empty receipt
            // number goes through the same comparison.
            if (Helper.GetReciptNoStoreCode(PointBarcodeInfo.ReceiptNumber) == Customer.JOIN_STR_ORG_CD)
            {
                PointSaving responseData = Helper.SetPointSaving(PointBarcodeInfo.ReceiptNumber);
                // An AV_ERROR of "0" means success and OUT_INQ_RESULT is shown; any other value
                // shows ErrMsg.
                if (responseData.AV_ERROR == "0")
                {
                    string message = string.Format("포인트가 적립되었습니다.[{0}]", responseData.OUT_INQ_RESULT);
                    await Application.Current.MainPage.DisplayAlert("Menu", message, "Ok");
                }
                else
                {
                    string message = string.Format("포인트가 적립에 실패하였습니다.[{0}]", responseData.ErrMsg);
                    await Application.Current.MainPage.DisplayAlert("Menu", message, "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Menu", "적립가능한 상점 영수증이 아닙니다.", "Ok");
            }

        }

        async void OnScanCommand()
        {
            CameraPermission cameraPermission = new CameraPermission(CrossPermissions.Current);
            bool PermissionRequestResult = await cameraPermission.RequestCameraPermissionIfNeeded();

            if (PermissionRequestResult)
            {
                BarcodePageView page = new BarcodePageView();
                // Subscribed on each new scanner page; the handler only sets the receipt number
                // and leaves the claim to PointAccCommand.
                page.OnDetected += BarcodePageView_OnDetected;
                await Application.Current.MainPage.Navigation.PushAsync(page);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("오류", "카메라 접근 권한 없음", "확인");
            }
        }

        private void BarcodePageView_OnDetected(object sender, string e)
        {
            PointBarcodeInfo.ReceiptNumber = e;
        }
    }
}
