/*
 * Shows the signed-in member's coupons as a list with two tabs: usable coupons, and all the
 * others. Whenever a tab is chosen or the page appears, DataSetting fetches the coupons off the UI
 * thread through CuponUser and binds the result to lst_Cupon. CuponUser filters the list by tab
 * and sets display fields on each item. A tap or button press re-checks the coupon with
 * Helper.CuponCheck before pushing a CuponBarcodePopup. The chosen coupon and its popup are kept
 * in two fields, so OnAppearing can check that coupon again and close its popup if the coupon can
 * no longer be used.
 */
using MemberShip.Data;
using MemberShip.Popups;
using MemberShip.Util;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuponList : ContentPage
    {
        /// <summary>
        /// The coupon behind the current or most recent barcode popup. It is set by both click
        /// handlers and read by CuponCheck.
        /// </summary>
        CuponUser m_STD_cuponUser = null;
        /// <summary>
        /// The popup opened for m_STD_cuponUser. CuponCheck acts only while both this field and
        /// m_STD_cuponUser are non-null.
        /// </summary>
        CuponBarcodePopup cuponBarcodePopup = null;
        public CuponList()
        {
            InitializeComponent();
            Title = "쿠폰함";
            // Binding the page to itself lets the XAML bind to page properties such as IsBusy.
            BindingContext = this;
            IsBusy = false;

            // Runs once each time the page is constructed, not on every appearance.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "CuponList", PageNM_Kor = "쿠폰함" });
        }

        /// <summary>
        /// KBN "CanUse" selects the usable tab. Any other value selects the other tab, both here
        /// and in CuponUser.
        /// </summary>
        async void DataSetting(string KBN)
        {
            st_EmptyView.IsVisible = false;
            // Clearing the list and hiding the empty view first keeps stale rows off screen while
            // the fetch runs.
            lst_Cupon.ItemsSource = null;

            IsBusy = true;
            // The fetch and per-item setup run on a worker thread. The rest of the method resumes
            // after the await and touches controls.
            List<CuponUser> m_STD_CuponUserList = await Task.Run(() =>
                {
                    return CuponUser(KBN);
                });
            IsBusy = false;
            // A null result from Helper is handled the same way as an empty list. In that case the
            // empty message depends on the tab.
            if (m_STD_CuponUserList == null || m_STD_CuponUserList.Count == 0)
            {
                if (KBN == "CanUse")
                {
                    lbl_EmptyView.Text = "등록된 쿠폰이 없습니다.";
                }
                else
                {
                    lbl_EmptyView.Text = "데이터가 없습니다.";
                }
                st_EmptyView.IsVisible = true;
            }
            else
            {
                st_EmptyView.IsVisible = false;
            }
            lst_Cupon.ItemsSource = m_STD_CuponUserList;
        }
        /// <summary>
        /// Builds the rows for one tab. It fetches the login customer's coupons, drops the ones
        /// outside the tab, then sets visibility, images, colour and price text on each remaining
        /// item.
        /// </summary>
        List<CuponUser> CuponUser(string KBN)
        {
            string mem_id = Constants.LoginCustomer.mem_id;
            string MSHP_NO = Constants.LoginCustomer.MSHP_NO;
            string JOIN_STR_ORG_CD = Constants.LoginCustomer.JOIN_STR_ORG_CD;

            List<CuponUser> m_STD_CuponUserList = Helper.CuponUser(mem_id, MSHP_NO, JOIN_STR_ORG_CD);
            if (m_STD_CuponUserList != null)
            {
                // Iterating backwards keeps the remaining indices valid while RemoveAt shifts
                // later items. For example, with [usable, used, expired] and "CanUse", index 2 and
                // then index 1 are removed, and only the usable item remains.
                for (int i = m_STD_CuponUserList.Count - 1; i > -1; i--)
                {
                    if (KBN == "CanUse")
                    {
                        if (m_STD_CuponUserList[i].CuponStatus != "사용가능")
                        {
                            m_STD_CuponUserList.RemoveAt(i);
                        }
                    }
                    else
                    {
                        if (m_STD_CuponUserList[i].CuponStatus == "사용가능")
                        {
                            m_STD_CuponUserList.RemoveAt(i);
                        }
                    }
                }

                // After filtering, this loop only sees usable items on the "CanUse" tab and only
                // non-usable items on the other tab.
                for (int i = 0; i < m_STD_CuponUserList.Count; i++)
                {
                    if (m_STD_CuponUserList[i].CuponStatus == "사용가능")
                    {
                        m_STD_CuponUserList[i].ViewUse = true;
                        m_STD_CuponUserList[i].ViewNotUse = false;

                        // Custom images are used only when both the left and right URLs are
                        // non-empty. If either one is missing, both images fall back to the
                        // embedded resources.
                        if (!string.IsNullOrEmpty(m_STD_CuponUserList[i].cupon_can_left_URL) &&
                            !string.IsNullOrEmpty(m_STD_CuponUserList[i].cupon_can_right_URL))
                        {
                            m_STD_CuponUserList[i].Image_left_URL = m_STD_CuponUserList[i].cupon_can_left_URL;
                            m_STD_CuponUserList[i].Image_right_URL = m_STD_CuponUserList[i].cupon_can_right_URL;

                            m_STD_CuponUserList[i].CustomURL_YN = true;
                            // With custom images, ViewUse is turned off even though the coupon is
                            // usable, and CustomURL_YN is set instead.
                            m_STD_CuponUserList[i].ViewUse = false;
                        }
                        else
                        {
                            m_STD_CuponUserList[i].Image_left_URL = ImageSource.FromResource("MemberShip.Image.cupon_can_l.png", typeof(App));
                            m_STD_CuponUserList[i].Image_right_URL = ImageSource.FromResource("MemberShip.Image.cupon_can_r.png", typeof(App));

                            m_STD_CuponUserList[i].CustomURL_YN = false;
                        }
                    }
                    else
                    {
                        m_STD_CuponUserList[i].TextColor = Color.DimGray;
                        m_STD_CuponUserList[i].ViewUse = false;
                        m_STD_CuponUserList[i].ViewNotUse = true;

                        if (!string.IsNullOrEmpty(m_STD_CuponUserList[i].cupon_can_not_left_URL) &&
                            !string.IsNullOrEmpty(m_STD_CuponUserList[i].cupon_can_not_right_URL))
                        {
                            m_STD_CuponUserList[i].Image_left_URL = m_STD_CuponUserList[i].cupon_can_not_left_URL;
                            m_STD_CuponUserList[i].Image_right_URL = m_STD_CuponUserList[i].cupon_can_not_right_URL;

                            m_STD_CuponUserList[i].CustomURL_YN = true;
                            // Likewise, with custom images the ViewNotUse flag is turned off for
                            // non-usable coupons.
                            m_STD_CuponUserList[i].ViewNotUse = false;
                        }
                        else
                        {
                            m_STD_CuponUserList[i].Image_left_URL = ImageSource.FromResource("MemberShip.Image.cupon_can_not_l.png", typeof(App));
                            m_STD_CuponUserList[i].Image_right_URL = ImageSource.FromResource("MemberShip.Image.cupon_can_not_r.png", typeof(App));

                            m_STD_CuponUserList[i].CustomURL_YN = false;
                        }

                        // Only "사용완료" gets its own suffix. Every other non-usable status gets the
                        // " (기간만료)" suffix.
                        if (m_STD_CuponUserList[i].CuponStatus == "사용완료")
                        {
                            m_STD_CuponUserList[i].CuponPrice += " (사용완료)";
                        }
                        else
                        {
                            m_STD_CuponUserList[i].CuponPrice += " (기간만료)";
                        }
                    }
                }
            }

            return m_STD_CuponUserList;
        }

        /// <summary>
        /// Each appearance reloads the usable tab and resets the tab colours to match. It then
        /// re-checks any coupon whose popup state is still held.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            DataSetting("CanUse");
            btn_CanUse.BackgroundColor = Color.FromHex("#E7EDF8");
            btn_CanNotUse.BackgroundColor = Color.White;

            CuponCheck();
        }
        /// <summary>
        /// Button handler. The coupon arrives as the button's CommandParameter. The fields are
        /// cleared only when the popup result's Item1 is true.
        /// </summary>
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                m_STD_cuponUser = (CuponUser)((Button)sender).CommandParameter;

                cuponBarcodePopup = new CuponBarcodePopup(m_STD_cuponUser);

                // The push is skipped when the top popup is already a CuponBarcodePopup, so
                // repeated presses do not stack barcode popups.
                if (PopupNavigation.Instance.PopupStack.Count == 0 || PopupNavigation.Instance.PopupStack.Last().GetType() != cuponBarcodePopup.GetType())
                {
                    CuponUser checkedCupon = Helper.CuponCheck(m_STD_cuponUser);
                    // The coupon is checked again on the server before the barcode is shown. Any
                    // of these three statuses blocks the popup.
                    if (checkedCupon.CuponStatus == "사용불가" || checkedCupon.CuponStatus == "사용완료" ||
                        checkedCupon.CuponStatus == "기한초과")
                    {
                        await DisplayAlert("", "사용 할 수 없는 쿠폰 입니다.", "닫기");
                        return;
                    }

                    await PopupNavigation.Instance.PushAsync(cuponBarcodePopup, true);

                    // Waits here until the popup completes PopupClosedTask.
                    var result = await cuponBarcodePopup.PopupClosedTask;

                    if (result.Item1)
                    {
                        cuponBarcodePopup = null;
                        m_STD_cuponUser = null;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Re-validates the coupon held in the fields and closes its popup if the coupon is no
        /// longer usable. It does nothing if no popup state is held.
        /// </summary>
        async void CuponCheck()
        {
            if (m_STD_cuponUser != null && cuponBarcodePopup != null)
            {
                CuponUser checkedCupon = Helper.CuponCheck(m_STD_cuponUser);
                if (checkedCupon.CuponStatus == "사용불가" || checkedCupon.CuponStatus == "사용완료" ||
                    checkedCupon.CuponStatus == "기한초과")
                {
                    await DisplayAlert("", "사용 할 수 없는 쿠폰 입니다.", "닫기");
                    cuponBarcodePopup.ClosePage();
                }
            }
        }

        private void btn_CanUse_Clicked(object sender, EventArgs e)
        {
            DataSetting("CanUse");
            btn_CanUse.BackgroundColor = Color.FromHex("#E7EDF8");
            btn_CanNotUse.BackgroundColor = Color.White;
        }

        private void btn_CanNotUse_Clicked(object sender, EventArgs e)
        {
            DataSetting("CanNotUse");
            btn_CanUse.BackgroundColor = Color.White;
            btn_CanNotUse.BackgroundColor = Color.FromHex("#E7EDF8");
        }
        /// <summary>
        /// Tap handler. Only coupons whose cached status is usable can open the barcode.
        /// </summary>
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                m_STD_cuponUser = (CuponUser)((TappedEventArgs)e).Parameter;

                if(m_STD_cuponUser != null)
                {
                    if(m_STD_cuponUser.CuponStatus == "사용가능")
                    {
                        if (!string.IsNullOrEmpty(m_STD_cuponUser.Display_ST_DT))
                        {
                            // Compares dates as integers: a yyyy-MM-dd start date without dashes
                            // becomes yyyyMMdd, and it is compared with today's yyyyMMdd. A start
                            // date after today shows an alert and returns before any popup is
                            // created.
                            if (Function_Util.ConvertInt(m_STD_cuponUser.Display_ST_DT.Replace("-", "")) > 
                                Function_Util.ConvertInt(DateTime.Now.ToString("yyyyMMdd")))
                            {
                                await DisplayAlert("", Function_Util.DaySet_NoMSG(m_STD_cuponUser.Display_ST_DT) + "부터 사용 할 수 있는 쿠폰 입니다.", "닫기");
                                return;
                            }
                        }

                        cuponBarcodePopup = new CuponBarcodePopup(m_STD_cuponUser);

                        if (PopupNavigation.Instance.PopupStack.Count == 0 || PopupNavigation.Instance.PopupStack.Last().GetType() != cuponBarcodePopup.GetType())
                        {
                            CuponUser checkedCupon = Helper.CuponCheck(m_STD_cuponUser);
                            if (checkedCupon.CuponStatus == "사용불가" || checkedCupon.CuponStatus == "사용완료" ||
                                checkedCupon.CuponStatus == "기한초과")
                            {
                                await DisplayAlert("", "사용 할 수 없는 쿠폰 입니다.", "닫기");
                                return;
                            }

                            await PopupNavigation.Instance.PushAsync(cuponBarcodePopup, true);

                            var result = await cuponBarcodePopup.PopupClosedTask;

                            // When Item1 is true, the usable list is reloaded. The coupon and
                            // popup fields are cleared in either case.
                            if (result.Item1)
                            {
                                DataSetting("CanUse");
                            }

                            cuponBarcodePopup = null;
                            m_STD_cuponUser = null;
                        }
                    }
                }                
            }
            catch (Exception)
            {

            }
        }
    }
}
