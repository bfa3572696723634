/*
 * Shows the scanning page: the view model's camera preview is on while the page is visible and off
 * once it leaves, the scan area blinks meanwhile, and text detected by the view model is re-raised
 * as this page's event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MemberShip.ViewModel;
using MemberShip.Data;

namespace MemberShip.Views
{
    public partial class BarcodePageView : ContentPage
    {
        BarcodePageViewModel barcodePageViewModel;
        // Counts the blink loops started, so a loop left from an earlier appearance stops.
        int nBlink = 0;

        public event EventHandler<string> OnDetected;

        public BarcodePageView()
        {
            InitializeComponent();

            // BindingContext must already hold a BarcodePageViewModel here, or the next line
            // throws.
            barcodePageViewModel = BindingContext as BarcodePageViewModel;
            barcodePageViewModel.OnDetected += this.BarcodePageViewModel_OnDetected;
            On<iOS>().SetUseSafeArea(true);

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "BarcodePageView", PageNM_Kor = "바코드스캔" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            barcodePageViewModel.IsPreviewing = true;
            BlinkScanArea();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            barcodePageViewModel.IsPreviewing = false;
        }

        async void BlinkScanArea()
        {
            // Each call takes a new number, so an older loop sees nBlink moved on and stops after
            // its current fade pair.
            int nBlinkNo = ++nBlink;
            // The body runs at least once, a one-second fade out and in, even if previewing is
            // already off.
            do
            {
                await scanArea.FadeTo(0, 500);
                await scanArea.FadeTo(1, 500);
            }
            while (barcodePageViewModel.IsPreviewing && nBlinkNo == nBlink);
        }

        void BarcodePageViewModel_OnDetected(object sender, string e)
        {
            OnDetected(this, e);
        }
    }
}
