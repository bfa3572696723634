/*
 * Pulses a point banner while the page is visible. The constructor binds a PointPageViewModel,
 * turns on the iOS safe area and logs a menu-click entry. OnAppearing resets the label, raises
 * bKeepBlinking and starts Blink; OnDisappearing lowers the flag. Blink fades the label text
 * between white and black while the frame moves between purple and gray, swapping the message at
 * each background end.
 */
using MemberShip.ViewModel;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointPage : ContentPage
    {
        /// <summary>
        /// Checked only at the top of each Blink pass, so a loop may finish one more pass after the
        /// page disappears.
        /// </summary>
        bool bKeepBlinking = false;
        /// <summary>
        /// Counts the Blink loops started, so a loop left from an earlier appearance stops.
        /// </summary>
        int nBlink = 0;
        public PointPage()
        {
            InitializeComponent();
            BindingContext = new PointPageViewModel();
            On<iOS>().SetUseSafeArea(true);

            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History()
            {
                PageNM_Eng = "PointPage",
                PageNM_Kor = "포인트 적립내역"
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            // An earlier Blink loop may have left the second message showing.
            lbl_PointBarcode.Text = "포인트 적립하러 가기  GOGO ! >>";
            bKeepBlinking = true;
            Blink();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            bKeepBlinking = false;
        }

        async void Blink()
        {
            // Taking a new number stops any older loop, since its nBlinkNo no longer matches.
            int nBlinkNo = ++nBlink;
            int nRgb = 255;
            bool bDown = true;
            int nRgb_R_Back = 106;
            int nRgb_G_Back = 65;
            int nRgb_B_Back = 206;
            while (bKeepBlinking && nBlinkNo == nBlink)
            {
                await Task.Delay(100);
                // The previous pass overshot by 10, so clamp and reverse the fade.
                if (nRgb < 0)
                {
                    nRgb = 0;
                    bDown = false;
                }
                else if (nRgb > 255)
                {
                    nRgb = 255;
                    bDown = true;
                }

                

                // Example: from 106, R passes 210 after 11 passes, so it is held at gray with the
                // second message until nRgb bottoms out; then R falls to 100 and snaps back to
                // purple with the first message.
                if(nRgb_R_Back < 106)
                {
                    lbl_PointBarcode.Text = "포인트 적립하러 가기  GOGO ! >>";
                }
                else if (nRgb_R_Back > 210)
                {
                    lbl_PointBarcode.Text = "적립안한 영수증이 있다면 이곳을 클릭하세요 !";
                }
                if (nRgb_R_Back < 106)
                {
                    nRgb_R_Back = 106;
                    nRgb_G_Back = 65;
                    nRgb_B_Back = 206;
                }
                else if (nRgb_R_Back > 210)
                {
                    nRgb_R_Back = 210;
                    nRgb_G_Back = 210;
                    nRgb_B_Back = 210;
                }

                lbl_PointBarcode.TextColor = Color.FromRgb(nRgb, nRgb, nRgb);
                fra_PointBarcode.BackgroundColor = Color.FromRgb(nRgb_R_Back, nRgb_G_Back, nRgb_B_Back);


                // Holds fully black or fully white text for 1.5 seconds.
                if (nRgb == 0)
                {
                    await Task.Delay(1500);
                }
                else if (nRgb == 255)
                {
                    await Task.Delay(1500);
                }

                // Text and background move in opposite directions.
                if (bDown)
                {
                    nRgb -= 10;
                    nRgb_R_Back += 10;
                    nRgb_G_Back += 10;
                    nRgb_B_Back += 10;
                }
                else
                {
                    nRgb += 10;
                    nRgb_R_Back -= 10;
                    nRgb_G_Back -= 10;
                    nRgb_B_Back -= 10;
                }

            }
        }
    }
}
