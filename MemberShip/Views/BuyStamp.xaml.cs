/*
 * Drives a stamp-event page. The constructor sets up the layout, starts loading event data and
 * records a menu-click history entry. Loading checks the stored membership number: if it is
 * missing, the app's main page is replaced with the login page. Otherwise the event detail for the
 * login store is fetched off the UI thread, and the stamp, coupon and date labels are filled
 * before the detail is handed to StampSetting.
 */
using MemberShip.Data;
using MemberShip.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyStamp : ContentPage
    {
        private List<DTO_SalesEvent_Stamp> SalesEvent_Stamps;

        public BuyStamp()
        {
            InitializeComponent();
            // Each item bound to st_Stamp is rendered by a view built in CreateStampItem.
            BindableLayout.SetItemTemplate(st_Stamp, new DataTemplate(CreateStampItem));

            BindingContext = this;
            IsBusy = false;
            // LoadMethod is async void and is not awaited, so the history insert below runs before
            // loading finishes.
            LoadMethod();


            DTO_MenuClick_History dto = new DTO_MenuClick_History()
            {
                PageNM_Eng = "BuyStamp",
                PageNM_Kor = "행사정복"
            };

            Helper.Insert_MenuClick_History(dto);
        }

        private DTO_SalesEvent_Head GetSalesEvent_Detail()
        {
            string mshpNo = Preferences.Get("MshpNo", "");
            string storeCode = Constants.LoginCustomer.JOIN_STR_ORG_CD;

            return Helper.GetSalesEvent_Detail(storeCode, mshpNo, "BuyStamp");
        }

        private async void LoadMethod()
        {
            if (string.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                // The fetch runs on a worker thread, and code after the await resumes on the UI
                // context, so the label updates that follow stay on the main thread.
                DTO_SalesEvent_Head EventDetail = await Task.Run(() =>
                {
                    return GetSalesEvent_Detail();
                });

                IsBusy = false;

                // A null or empty EventNum means no running event, so every label gets zero or
                // blank values and an alert is shown.
                if (string.IsNullOrEmpty(EventDetail.EventNum) == true)
                {
                    lbl_TitleMsg.Text = "스탬프가 0개 모이면 할인쿠폰이 1개씩 생겨요!";
                    lbl_StampCnt.Text = "●스템프: 0개";
                    lbl_CuponCnt.Text = "●쿠폰: 0개";
                    lbl_EventDate.Text = "행사 기간 : ";

                    await DisplayAlert("", "진행중인 이벤트가 없습니다!", "닫기");
                }
                else
                {
                    // The displayed stamp count is capped at ItemUnit times CuponCnt. For example,
                    // with ItemUnit 5 and CuponCnt 2 the cap is 10, so 12 details marked "Y" still
                    // show 10.
                    int MaxStampCnt = Function_Util.ConvertInt(EventDetail.ItemUnit) * Function_Util.ConvertInt(EventDetail.CuponCnt);
                    int StampCnt = EventDetail.SalesEvent_Details.Where(c => c.PurchaseKBN == "Y").Count();

                    if (StampCnt > MaxStampCnt)
                    {
                        lbl_StampCnt.Text = "●스템프: " + MaxStampCnt.ToString() + "개";
                    }
                    else
                    {
                        lbl_StampCnt.Text = "●스템프: " + StampCnt.ToString() + "개";
                    }

                    lbl_TitleMsg.Text = "스탬프가 " + EventDetail.ItemUnit + "개 모이면 할인쿠폰이 1개씩 생겨요!";
                    // Only coupons whose CPON_ReceiveYN is "Y" are counted.
                    lbl_CuponCnt.Text = "●쿠폰: " + EventDetail.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y").Count().ToString() + "개";
                    lbl_EventDate.Text = "행사 기간 : " + Function_Util.DaySet_NoMSG(EventDetail.ST_DT) + " ~ " + Function_Util.DaySet_NoMSG(EventDetail.ED_DT);

                    StampSetting(EventDetail);

                }
            }
        }
    }
}
