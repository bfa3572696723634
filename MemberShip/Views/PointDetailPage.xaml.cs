/*
 * Shows the detail page for one receipt, binding it through a view model and drawing the receipt's
 * bill number as a Code 128 barcode inside qrcodeStackLayout. Each construction also records a
 * menu-click history entry for the receipt page.
 */
using MemberShip.Data;
using MemberShip.ViewModel;
using Plugin.DeviceInfo;
using ZXing;
using ZXing.Net.Mobile.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointDetailPage : ContentPage
    {
        public PointDetailPage(Receipt receipt)
        {
            InitializeComponent();

            // This must be set before GenerateBarCode runs, because that method reads the bill
            // number back from BindingContext rather than from its receipt parameter.
            BindingContext = new PointDetailPageViewModel(receipt);
            //ios 기본 SafeArea 설정
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            //바코드 표시
            GenerateBarCode(receipt);

            DTO_MenuClick_History menuHistory = new DTO_MenuClick_History()
            {
                PageNM_Eng = "PointDetailPage",
                PageNM_Kor = "영수증"
            };
            // The history entry is written on every construction of the page, not on each
            // appearance.
            Helper.Insert_MenuClick_History(menuHistory);
        }

        //Main thread에서 Zxing 이미지 뷰 생성, 갱신
        void GenerateBarCode(Receipt receipt)
        {
            PointDetailPageViewModel viewModel = (PointDetailPageViewModel)BindingContext;
            string qrcode;
            object bill_no = viewModel.ReceiptJNL.BILL_NO;
            // A null bill number, or one whose text is empty, adds no barcode and leaves the
            // layout unchanged.
            if (bill_no != null && !string.IsNullOrEmpty(bill_no.ToString()))
            {
                qrcode = bill_no.ToString();
                // Layout changes are queued to the main thread, so the barcode may appear after
                // the constructor returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    //ZXing 이미지뷰 존재한다면 바코드 값만 변경
                    if (qrcodeStackLayout.Children.Count > 0)
                        (qrcodeStackLayout.Children[0] as ZXingBarcodeImageView).BarcodeValue = qrcode;
                    else
                    {
                        //ZXing 이미지 뷰 생성 및 출력
                        ZXingBarcodeImageView zxing = new ZXingBarcodeImageView()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BarcodeFormat = ZXing.BarcodeFormat.CODE_128
                        };
                        // These options size the generated bitmap, while WidthRequest and
                        // HeightRequest below size the view that displays it.
                        zxing.BarcodeOptions.Width = 600;
                        zxing.BarcodeOptions.Height = 100;
                        zxing.BarcodeOptions.Margin = 5;
                        zxing.BarcodeValue = qrcode;

                        zxing.WidthRequest = 600;
                        zxing.HeightRequest = 100;

                        qrcodeStackLayout.Children.Add(zxing);
                    }
                });
            }

        }

        /// <summary>
        /// Adds nothing beyond the base behavior.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
