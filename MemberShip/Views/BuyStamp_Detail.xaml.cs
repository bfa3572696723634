/*
 * Shows the detail page of a purchase stamp event: it loads the member's current sales event off
 * the UI thread and lays its products out three per list row. Each purchased product is greyed and
 * marked complete. Tapping a product image opens it in a full-screen popup. The page is its own
 * binding context, and the constructor starts loading without awaiting it, so the list fills in
 * after construction returns. OnSizeAllocated later rescales the rows that LoadMethod built.
 */
using FFImageLoading.Forms;
using MemberShip.Data;
using MemberShip.Popups;
using MemberShip.Util;
using Rg.Plugins.Popup.Services;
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
    public partial class BuyStamp_Detail : ContentPage
    {
        public BuyStamp_Detail()
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML read IsBusy; it stays true until the event
            // data arrives in LoadMethod.
            this.BindingContext = this;
            this.IsBusy = true;
            // LoadMethod is async void and not awaited, so the click-history insert below runs
            // before the event data has loaded.
            this.LoadMethod();

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "BuyStamp_Detail", PageNM_Kor = "행사정복상세" });
        }

        private DTO_SalesEvent_Head GetSalesEvent_Detail()
        {
            // An unset "MshpNo" preference falls back to an empty string and is passed on as is.
            string MshpNo = Preferences.Get("MshpNo", "");
            return Helper.GetSalesEvent_Detail(Constants.LoginCustomer.JOIN_STR_ORG_CD, MshpNo, "BuyStamp_Detail");
        }

        /// <summary>
        /// The first row height is a third of the screen width, so three square-ish images fit
        /// across; at width 360 it is 120, and when ScreenWidth is 10 or less it falls back to 200.
        /// </summary>
        private async void LoadMethod()
        {
            double nRowHeight_1 = 200;
            if (App.ScreenWidth > 10)
            {
                nRowHeight_1 = App.ScreenWidth / 3;
            }

            // The lookup runs on a worker thread; the code after this await updates labels and the
            // list, so it relies on resuming on the UI thread.
            DTO_SalesEvent_Head Data = await Task.Run(() => GetSalesEvent_Detail());

            this.IsBusy = false;
            // A null or empty EventNum means no running event: an alert is shown and the list is
            // left without items.
            if (Data.EventNum == "" || Data.EventNum == null)
            {
                await DisplayAlert("", "진행중인 이벤트가 없습니다!", "닫기");
                return;
            }
            int Completecnt = 0;
            for (int i = 0; i < Data.SalesEvent_Details.Count; i++)
            {
                // Only a PurchaseKBN of exactly "Y" counts as bought; such items get grey text and
                // the complete marker, and all others get black name and blue price.
                if (Data.SalesEvent_Details[i].PurchaseKBN != "" && Data.SalesEvent_Details[i].PurchaseKBN != null && Data.SalesEvent_Details[i].PurchaseKBN == "Y")
                {
                    Data.SalesEvent_Details[i].SKUNM_TextColor = "#b8b8b8";
                    Data.SalesEvent_Details[i].Price_TextColor = "#b8b8b8";
                    Data.SalesEvent_Details[i].Complete_Visible = true;
                    Completecnt += 1;
                }
                else
                {
                    Data.SalesEvent_Details[i].SKUNM_TextColor = "Black";
                    Data.SalesEvent_Details[i].Price_TextColor = "#416ACF";
                    Data.SalesEvent_Details[i].Complete_Visible = false;
                }
            }
            // Groups the details three to a row: the loop index is advanced inside the body for
            // the second and third slot, so 7 details give rows [0,1,2], [3,4,5] and [6], and the
            // last row leaves slots 2 and 3 unset.
            List<DTO_SalesEvent_Detail> rows = new List<DTO_SalesEvent_Detail>();

            for (int i = 0; i < Data.SalesEvent_Details.Count; i++)
            {
                DTO_SalesEvent_Detail Item = new DTO_SalesEvent_Detail();
                Item.RowHeight_1 = nRowHeight_1;

                // A SkuNM_UseYN of "Y" gives the name row a star height; any other value collapses
                // it to zero, hiding product names.
                if (Data.SkuNM_UseYN == "Y")
                {
                    Item.RowHeight_2 = new GridLength(10, GridUnitType.Star);
                }
                else
                {
                    Item.RowHeight_2 = new GridLength(0);
                }

                if (i <= Data.SalesEvent_Details.Count - 1)
                {
                    Item.ImageUrl_1 = Data.SalesEvent_Details[i].ImageUrl;
                    Item.SkuFullNM_1 = Data.SalesEvent_Details[i].SkuFullNM;
                    Item.SalPrice_1 = Data.SalesEvent_Details[i].SalPrice;
                    Item.SKUNM_TextColor_1 = Data.SalesEvent_Details[i].SKUNM_TextColor;
                    Item.Price_TextColor_1 = Data.SalesEvent_Details[i].Price_TextColor;
                    Item.Complete_Visible_1 = Data.SalesEvent_Details[i].Complete_Visible;
                }
                // Each slot check looks one index ahead before incrementing, so i never passes the
                // last detail and the for loop's own i++ then moves to the next group.
                if (i + 1 <= Data.SalesEvent_Details.Count - 1)
                {
                    i += 1;
                    Item.ImageUrl_2 = Data.SalesEvent_Details[i].ImageUrl;
                    Item.SkuFullNM_2 = Data.SalesEvent_Details[i].SkuFullNM;
                    Item.SalPrice_2 = Data.SalesEvent_Details[i].SalPrice;
                    Item.SKUNM_TextColor_2 = Data.SalesEvent_Details[i].SKUNM_TextColor;
                    Item.Price_TextColor_2 = Data.SalesEvent_Details[i].Price_TextColor;
                    Item.Complete_Visible_2 = Data.SalesEvent_Details[i].Complete_Visible;
                }

                if (i + 1 <= Data.SalesEvent_Details.Count - 1)
                {
                    i += 1;
                    Item.ImageUrl_3 = Data.SalesEvent_Details[i].ImageUrl;
                    Item.SkuFullNM_3 = Data.SalesEvent_Details[i].SkuFullNM;
                    Item.SalPrice_3 = Data.SalesEvent_Details[i].SalPrice;
                    Item.SKUNM_TextColor_3 = Data.SalesEvent_Details[i].SKUNM_TextColor;
                    Item.Price_TextColor_3 = Data.SalesEvent_Details[i].Price_TextColor;
                    Item.Complete_Visible_3 = Data.SalesEvent_Details[i].Complete_Visible;
                }

                rows.Add(Item);

            }
            // An event with no details still gets an empty row list, but the labels report that no
            // event is running.
            if (Data != null && Data.SalesEvent_Details.Count > 0)
            {
                lbl_EventDate.Text = "행사 기간 : " + Function_Util.DaySet_NoMSG(Data.ST_DT) + " ~ " + Function_Util.DaySet_NoMSG(Data.ED_DT);
                lbl_CompleteCnt.Text = "행사 상품을 구매하면 스탬프가 생깁니다!!";
            }
            else
            {
                lbl_EventDate.Text = "현재 진행중인 행사가 없습니다!";
                lbl_CompleteCnt.Text = "현재 진행중인 행사가 없습니다!";
            }

            lst_Stamp.ItemsSource = rows;
        }

        /// <summary>
        /// Returns value as a percentage of total, rounded; for 1 of 3 with 2 places it gives
        /// 33.33.
        /// </summary>
        private double GetPercentage(double value, double total, int decimalplaces)
        {
            return Math.Round((value * 100) / total, decimalplaces);
        }

        /// <summary>
        /// Handles taps on both FFImageLoading CachedImage and plain Image cells; the exact runtime
        /// type is compared, so subclasses of either match neither branch.
        /// </summary>
        private async void imgPhoto_Tapped(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(CachedImage))
            {
                CachedImage cachedImage = (CachedImage)sender;
                if (cachedImage != null && cachedImage.Source != null)
                {
                    string fileName = string.Empty;

                    try
                    {
                        TappedEventArgs teg = (TappedEventArgs)e;
                        DTO_SalesEvent_Detail tappedRow = (DTO_SalesEvent_Detail)teg.Parameter;
                        int idx = tappedRow.ImageUrl_1.LastIndexOf("/");

                        // RetryDelay values 250, 251 and 252 tell which of the row's three slots
                        // was tapped, choosing ImageUrl_1, _2 or _3.
                        if (cachedImage.RetryDelay == 250)
                        {
                            // Takes the last URL segment without its extension, so
                            // ".../sku/item01.jpg" yields "item01".
                            fileName = tappedRow.ImageUrl_1.Substring(tappedRow.ImageUrl_1.LastIndexOf("/") + 1);
                            fileName = fileName.Substring(0, fileName.LastIndexOf("."));
                        }
                        else if (cachedImage.RetryDelay == 251)
                        {
                            fileName = tappedRow.ImageUrl_2.Substring(tappedRow.ImageUrl_2.LastIndexOf("/") + 1);
                            fileName = fileName.Substring(0, fileName.LastIndexOf("."));
                        }
                        else if (cachedImage.RetryDelay == 252)
                        {
                            fileName = tappedRow.ImageUrl_3.Substring(tappedRow.ImageUrl_3.LastIndexOf("/") + 1);
                            fileName = fileName.Substring(0, fileName.LastIndexOf("."));
                        }


                    }
                    catch { }
                    FullScreen_Image page = new FullScreen_Image(cachedImage.Source, false, fileName);

                    // A FullScreen_Image is pushed only when none is already on top of the popup
                    // stack, so a repeated tap does not stack a second copy.
                    if (PopupNavigation.Instance.PopupStack.Count != 0)
                    {
                        if (PopupNavigation.Instance.PopupStack.Last().GetType() != page.GetType())
                        {
                            await PopupNavigation.Instance.PushAsync(page);
                        }
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(page);
                    }
                }
            }
            else if (sender.GetType() == typeof(Image))
            {
                Image cachedImage = (Image)sender;
                if (cachedImage != null && cachedImage.Source != null)
                {
                    // Plain Image taps carry no row parameter, so the popup is opened without a
                    // file name.
                    FullScreen_Image page = new FullScreen_Image(cachedImage.Source, false);

                    if (PopupNavigation.Instance.PopupStack.Count != 0)
                    {
                        if (PopupNavigation.Instance.PopupStack.Last().GetType() != page.GetType())
                        {
                            await PopupNavigation.Instance.PushAsync(page);
                        }
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(page);
                    }
                }

            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs only after LoadMethod has assigned the list; the cast expects the List built
            // there.
            if (lst_Stamp.ItemsSource != null)
            {
                double nRowHeight_1 = 200;
                if (App.ScreenWidth > 10)
                {
                    // Uses the allocated page width rather than App.ScreenWidth, so rows are
                    // resized when the page width changes; the ScreenWidth check only decides
                    // between this and the 200 default.
                    nRowHeight_1 = width / 3;
                }

                List<DTO_SalesEvent_Detail> rows = (List<DTO_SalesEvent_Detail>)lst_Stamp.ItemsSource;
                for (int i = 0; i < rows.Count; i++)
                {
                    // Updates the existing row objects in place instead of rebuilding the list.
                    rows[i].RowHeight_1 = nRowHeight_1;
                }
            }
        }



    }
}
