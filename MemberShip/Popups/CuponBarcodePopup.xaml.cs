/*
 * Shows a coupon's details and a CODE_128 barcode, logs the view, and for coupons whose
 * CustomCuponKBN is "Y" offers a staff-confirmation button that marks the coupon used. Callers
 * await PopupClosedTask, which each appearance replaces with a fresh source and each disappearance
 * completes with (IsAccepted, Std_Result). Every close path pops the page, so disappearance is the
 * single place the result is delivered.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuponBarcodePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Stays false unless the confirm flow succeeds, so any other close reports not accepted.
        /// </summary>
        bool IsAccepted = false;
        Data.CuponUser m_cuponUser;
        private string Std_Result = string.Empty;

        public CuponBarcodePopup(Data.CuponUser cuponUser)
        {
            InitializeComponent();

            this.m_cuponUser = cuponUser;
            lbl_CuponNM.Text = cuponUser.CuponNM;
            lbl_GDS_NM_CNT.Text = cuponUser.GDS_NM_CNT;
            lbl_CuponDetail.Text = cuponUser.CuponDetail;
            lbl_CuponPrice.Text = cuponUser.CuponPrice;
            lbl_Display_DT.Text = $"{cuponUser.Display_ST_DT} ~ {cuponUser.Display_ED_DT}";

            var barcode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            barcode.BarcodeFormat = ZXing.BarcodeFormat.CODE_128;
            barcode.BarcodeOptions.Width = 300;
            barcode.BarcodeOptions.Height = 100;
            barcode.BarcodeOptions.Margin = 5;
            barcode.BarcodeValue = cuponUser.BarCoode;
            barcode.WidthRequest = 300;
            barcode.HeightRequest = 100;
            qrcodeStackLayout.Children.Add(barcode);

            // Only "Y" coupons get the confirm button, the extra messages and a taller frame to
            // fit them.
            if (cuponUser.CustomCuponKBN == "Y")
            {
                btn_Confirm.Text = "직원확인";
                btn_Confirm.BackgroundColor = Color.FromHex("#F34D51");
                lbl_CustomMsg_1.IsVisible = true;
                lbl_CustomMsg_2.IsVisible = true;
                frm_Main.HeightRequest = 570;
            }
            else
            {
                // Disabling the button here works together with the guard in btn_Confirm_Clicked.
                btn_Confirm.IsEnabled = false;
            }

            // Logs the view with the coupon's barcode and store code as extra values.
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History()
            {
                PageNM_Eng = "CuponBarcodePopup",
                PageNM_Kor = "쿠폰팝업",
                TempValue1 = cuponUser.BarCoode,
                TempValue2 = cuponUser.store_code
            });
        }

        TaskCompletionSource<(bool, string)> _taskCompletionSource;
        /// <summary>
        /// Reading this before OnAppearing dereferences a null source, so callers should await it
        /// only after the popup has been pushed.
        /// </summary>
        public Task<(bool, string)> PopupClosedTask => this._taskCompletionSource.Task;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _taskCompletionSource = new TaskCompletionSource<(bool, string)>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completes the awaiting caller's task; IsAccepted must already be set before the pop
            // that triggers this.
            _taskCompletionSource.SetResult((IsAccepted, Std_Result));
        }

        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            this.IsAccepted = false;
            PopupNavigation.Instance.PopAsync();
        }

        public void ClosePage()
        {
            PopupNavigation.Instance.PopAsync();
        }

        private async void btn_Confirm_Clicked(object sender, EventArgs e)
        {
            if (m_cuponUser.CustomCuponKBN != "Y")
            {
                return;
            }

            // The warning says staff confirmation cannot be undone; declining leaves the popup
            // open.
            var answer = await DisplayAlert("확인", $"직원확인 처리 후에는 사용여부에 관계 없이 복구 되지 않습니다. 사용 하시겠습니까?", "확인", "닫기");
            if(answer)
            {
                Helper.CuponUse_Custom(m_cuponUser);
                // Set before popping so OnDisappearing reports true.
                IsAccepted = true;
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Closes with IsAccepted unchanged, like the close button.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
