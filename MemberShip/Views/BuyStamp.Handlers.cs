/*
 * Event handlers and layout sizing for the stamp page. Two buttons push other pages, and tapping a
 * stamp row's image button claims that row's next available coupon through Helper. On success the
 * handler marks the slot as claimed and bumps the coupon count shown in lbl_CuponCnt. Each size
 * change rescales the header image and recomputes the RowHeight of every item in
 * SalesEvent_Stamps.
 */
using MemberShip.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MemberShip.Util;
using static MemberShip.Helper;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Essentials;

namespace MemberShip.Views
{
    public partial class BuyStamp : ContentPage
    {
        /// <summary>
        /// Returns value as a percentage of total, rounded to decimalplaces; for example value 3,
        /// total 8 and 1 place give 37.5. A total of zero gives an infinite or NaN result under
        /// double division.
        /// </summary>
        private double GetPercentage(double value, double total, int decimalplaces)
        {
            return Math.Round((value * 100) / total, decimalplaces);
        }

        private void btn_BuyStamp_Detail_Clicked(object sender, EventArgs e)
        {
            // Pushes onto the navigation stack of the application's main page, not this page's own
            // Navigation, and does so without animation.
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new BuyStamp_Detail(), false);
        }

        private void btn_MoveToCupon_Clicked(object sender, EventArgs e)
        {
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new CuponList(), false);
        }

        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Each row's image button carries its row object in CommandParameter, so the handler
            // reads and changes that row directly.
            DTO_SalesEvent_Stamp tappedRow = (DTO_SalesEvent_Stamp)((ImageButton)sender).CommandParameter;

            string EventNum = tappedRow.EventNum;
            string CuponNum = string.Empty;

            // If no slot is in the "coupon_on" state, the tap does nothing and shows no alert.
            if (tappedRow.Stamp_Cupon_KBN_1 != "coupon_on" && tappedRow.Stamp_Cupon_KBN_2 != "coupon_on" && tappedRow.Stamp_Cupon_KBN_3 != "coupon_on" && tappedRow.Stamp_Cupon_KBN_4 != "coupon_on" && tappedRow.Stamp_Cupon_KBN_5 != "coupon_on")
            {
                return;
            }

            // The coupon picked is the lowest-numbered slot in the "coupon_on" state with a
            // coupon number. If there is none, the alert below is shown.
            if (tappedRow.Stamp_Cupon_KBN_1 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_1))
            {
                CuponNum = tappedRow.CPON_NO_1;
            }
            else if (tappedRow.Stamp_Cupon_KBN_2 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_2))
            {
                CuponNum = tappedRow.CPON_NO_2;
            }
            else if (tappedRow.Stamp_Cupon_KBN_3 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_3))
            {
                CuponNum = tappedRow.CPON_NO_3;
            }
            else if (tappedRow.Stamp_Cupon_KBN_4 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_4))
            {
                CuponNum = tappedRow.CPON_NO_4;
            }
            else if (tappedRow.Stamp_Cupon_KBN_5 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_5))
            {
                CuponNum = tappedRow.CPON_NO_5;
            }
            if (string.IsNullOrEmpty(CuponNum))
            {
                await DisplayAlert("쿠폰오류", "지정된 쿠폰이 없습니다.", "닫기");
                return;
            }

            // The request is built from the logged-in customer in Constants.LoginCustomer, with
            // the coupon group name fixed.
            var args = new DTO_SalesEvent_GivingSingle
            {
                EventNum = EventNum,
                StoreCode = Constants.LoginCustomer.JOIN_STR_ORG_CD,
                CPON_NO = CuponNum,
                mem_id = Constants.LoginCustomer.mem_id,
                MSHP_NO = Constants.LoginCustomer.MSHP_NO,
                CuponGroupNM = "SevPurchase"
            };

            DTO_SalesEvent_GivingSingle result = Helper.CuponUserGivingSingle(args);
            // Only a non-null result whose ProcessMsg is "ok" changes the row and the count; any
            // other result leaves both as they were and shows no message.
            if (result != null && result.ProcessMsg == "ok")
            {
                // This repeats the first-match order used to pick CuponNum, so the slot updated is
                // the one whose coupon number was sent. Setting its state to "coupon_get" makes
                // the next tap move on to the next eligible slot.
                if (tappedRow.Stamp_Cupon_KBN_1 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_1))
                {
                    tappedRow.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png");
                    tappedRow.Stamp_BackColor_1 = "#4F39D6";
                    tappedRow.Stamp_BorderColor_1 = "#7581F0";
                    tappedRow.Stamp_Cupon_KBN_1 = "coupon_get";
                }
                else if (tappedRow.Stamp_Cupon_KBN_2 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_2))
                {
                    tappedRow.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png");
                    tappedRow.Stamp_BackColor_2 = "#4F39D6";
                    tappedRow.Stamp_BorderColor_2 = "#7581F0";
                    tappedRow.Stamp_Cupon_KBN_2 = "coupon_get";
                }
                else if (tappedRow.Stamp_Cupon_KBN_3 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_3))
                {
                    tappedRow.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png");
                    tappedRow.Stamp_BackColor_3 = "#4F39D6";
                    tappedRow.Stamp_BorderColor_3 = "#7581F0";
                    tappedRow.Stamp_Cupon_KBN_3 = "coupon_get";
                }
                else if (tappedRow.Stamp_Cupon_KBN_4 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_4))
                {
                    tappedRow.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png");
                    tappedRow.Stamp_BackColor_4 = "#4F39D6";
                    tappedRow.Stamp_BorderColor_4 = "#7581F0";
                    tappedRow.Stamp_Cupon_KBN_4 = "coupon_get";
                }
                else if (tappedRow.Stamp_Cupon_KBN_5 == "coupon_on" && !string.IsNullOrEmpty(tappedRow.CPON_NO_5))
                {
                    tappedRow.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png");
                    tappedRow.Stamp_BackColor_5 = "#4F39D6";
                    tappedRow.Stamp_BorderColor_5 = "#7581F0";
                    tappedRow.Stamp_Cupon_KBN_5 = "coupon_get";
                }

                int CuponCnt = Function_Util.ConvertInt(lbl_CuponCnt.Text.Replace("개", "").Split(':')[1]) + 1;
                lbl_CuponCnt.Text = "●쿠폰: " + CuponCnt.ToString() + "개";

                await DisplayAlert("쿠폰", "쿠폰이 정상적으로 발급 되었습니다!.", "닫기");
            }

        }
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base sizing runs first, before any heights are changed.
            base.OnSizeAllocated(width, height);

            // Any exception during resizing is swallowed, so heights assigned before the failure
            // stay in place.
            try
            {
                double img_title_bg_originalWidth = Function_Util.ConvertDouble("1024");
                double img_title_bg_originalHeight = Function_Util.ConvertDouble("854");
                // Keeps the header image's 1024 by 854 aspect ratio at full page width; a width of
                // 360 gives a scale of 0.3515625 and a height of about 300.2.
                double scale = (width) / img_title_bg_originalWidth;
                img_title_bg.HeightRequest = scale * img_title_bg_originalHeight;

                if (SalesEvent_Stamps != null)
                {
                    // The default of 200 is used unless App.ScreenWidth exceeds 10. Otherwise the
                    // width passed in, less 90, is split across five stamps, so a width of 360
                    // gives 54.
                    double height_one = 200;
                    if (App.ScreenWidth > 10)
                    {
                        height_one = (width - 90) / 5;
                    }

                    // Every row gets the same height, and this is recomputed on each size
                    // allocation.
                    for (int i = 0; i < SalesEvent_Stamps.Count; i++)
                    {
                        SalesEvent_Stamps[i].RowHeight = height_one;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
