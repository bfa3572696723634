/*
 * A Xamarin.Forms page that binds to a MainViewModel, hides the delivery section at start, and
 * asks the view model for data when it appears. SetData fetches data and sets a flag so that the
 * next OnAppearing skips a second fetch. OnAppearing clears that flag each time it runs. Tapping a
 * photo opens a full-screen image popup. A helper builds a 350-pixel QR code view.
 */
using MemberShip.ViewModel;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;


namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage_Temp : ContentPage
    {
        /// <summary>
        /// Set by SetData and cleared at the end of every OnAppearing, so it suppresses at most one
        /// fetch.
        /// </summary>
        public bool b_Call_Login;

        public MainPage_Temp()
        {
            InitializeComponent();

            st_delivery.IsVisible = false;

            BindingContext = new MainViewModel();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        public void SetData()
        {
            b_Call_Login = true;

            (BindingContext as MainViewModel).GetData();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // For example, SetData followed by an appearance fetches once, not twice; a later
            // plain appearance fetches again.
            if(!b_Call_Login)
                (BindingContext as MainViewModel).GetData();
            
            b_Call_Login = false;
        }

        private async void imgPhoto_Tapped(object sender, EventArgs e)
        {
            Image img = (Image)sender;

            if (img != null && img.Source != null)
            {
                var page = new Popups.FullScreen_Image(img.Source, false);

                // Pushes only when no popup is open or the top popup is not already a
                // FullScreen_Image, so repeated taps don't stack copies.
                if (PopupNavigation.Instance.PopupStack.Count == 0 || PopupNavigation.Instance.PopupStack.Last().GetType() != page.GetType())
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                }
            }
        }

        private ZXingBarcodeImageView GenerateQR(string codeValue)
        {
            return new ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                BarcodeOptions = new QrCodeEncodingOptions
                {
                    Height = 350,
                    Width = 350
                },
                BarcodeValue = codeValue,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 350,
                HeightRequest = 350
            };
        }
    }
}
