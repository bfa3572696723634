/*
 * Shows the logged-in member's saved points and a CODE_128 barcode of their membership card number
 * in a popup. The constructor fills the point label and records a menu-click history entry. Each
 * appearance builds or refreshes the barcode through GenerateQrCode, which posts all view work to
 * the main thread. The back button and the close button both pop the popup.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using ZXing;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using MemberShip.Data;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointQrcodePopup : PopupPage
    {
        public ZXing.Common.EncodingOptions BarcodeOptions
        {
            get
            {
                // Each read returns a new 300x300 options object with PureBarcode set, so no
                // instance is shared between callers.
                return new EncodingOptions { Height = 300, Width = 300, PureBarcode = true };
            }
        }
        public PointQrcodePopup()
        {
            InitializeComponent();

            //backgroundclick 종료 사용유무
            this.CloseWhenBackgroundIsClicked = false;
            // A SAVE_PNT of 1200 shows as "1200p".
            pointLabel.Text = Constants.LoginPointScore.SAVE_PNT.ToString() + "p";

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "PointQrcodePopup", PageNM_Kor = "회원카드" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GenerateQrCode();

            // GenerateQrCode can run off the UI thread because it only reads the card number there
            // and posts every view change to the main thread.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                GenerateQrCode();
            });
            thread.Start();
        }

        private void GenerateQrCode()
        {
            var qrcode = Constants.LoginCustomer.MSHP_CARD_NO;

            Device.BeginInvokeOnMainThread(() =>
            {
                // Only the first posted run adds a barcode view; later runs just replace its
                // BarcodeValue, so the layout keeps a single barcode.
                if (qrcodeStackLayout.Children.Count > 0)
                {
                    (qrcodeStackLayout.Children[0] as ZXingBarcodeImageView).BarcodeValue = qrcode;
                }
                else
                {
                    var qrcodeImage = new ZXingBarcodeImageView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };

                    //QR코드가 아닌 바코드모양
                    qrcodeImage.BarcodeFormat = BarcodeFormat.CODE_128;
                    // The image is encoded at 300x150 with a margin of 5, and the view requests
                    // the same 300x150 size.
                    qrcodeImage.BarcodeOptions.Width = 300;
                    qrcodeImage.BarcodeOptions.Height = 150;
                    qrcodeImage.BarcodeOptions.Margin = 5;
                    qrcodeImage.BarcodeValue = qrcode;
                    qrcodeImage.WidthRequest = 300;
                    qrcodeImage.HeightRequest = 150;

                    qrcodeStackLayout.Children.Add(qrcodeImage);
                }
            });
        }

        protected override bool OnBackButtonPressed()
        {
            ClosePopup();
            // Returning true marks the back press as handled, so the page is closed only through
            // ClosePopup.
            return true;
        }


        private void ClosePopup()
        {
            //닫기
            Navigation.PopPopupAsync();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            //닫기
            Navigation.PopPopupAsync();
        }
    }
}
