/*
 * Code-behind for the main screen. It sizes the banners and event carousel from the screen width
 * and loads data through MainViewModel. OnAppearing reloads that data unless SetData has just done
 * so. OnSizeAllocated rescales each event card's image height to the allocated width and sizes the
 * carousel to fit. Taps open an event detail page or a full-screen image popup.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MemberShip.Util;
using MemberShip.Popups;
using PanCardView;
using MemberShip.ViewModel;
using MemberShip.Data;
using static MemberShip.Constants;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using ZXing;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace MemberShip.Views
{
	public partial class MainPage : ContentPage
	{
		/// <summary>
		/// Set by SetData so that the next OnAppearing skips a second GetData. OnAppearing clears
		/// it, so only one appearance is skipped.
		/// </summary>
		public bool b_Call_Login;
		public MainPage()
		{
			InitializeComponent();
			card_event.ItemTemplate = CreateEventCardTemplate();

            img_event_title.HeightRequest = App.ScreenWidth;
			img_event_title.WidthRequest = App.ScreenWidth;
			var bannerWidth = Function_Util.ConvertDouble("500");
			var bannerHeight = Function_Util.ConvertDouble("100");
			double width = Function_Util.ConvertDouble(App.ScreenWidth.ToString());
			// The banners keep a 500:100 ratio. For example, a 400-wide screen gives 400 / 500 *
			// 100 = 80.
			img_ftb.HeightRequest = width / bannerWidth * bannerHeight;
			img_blog.HeightRequest = width / bannerWidth * bannerHeight;

			st_delivery.IsVisible = false;
            BindingContext = new MainViewModel();
			// A menu click history entry for this page is inserted each time the page is
			// constructed.
			Helper.Insert_MenuClick_History(new DTO_MenuClick_History
			{
				PageNM_Eng = "MainPage",
				PageNM_Kor = "메인화면",
			});
		}

		public void SetData()
		{
			b_Call_Login = true;
			(BindingContext as MainViewModel).GetData();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // This avoids loading twice when SetData has already called GetData just before the
            // page appears.
            if (!b_Call_Login) {
                (BindingContext as MainViewModel).GetData();
            }
            
            b_Call_Login = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

		void Event_CardView_Tapped(object sender, EventArgs e)
		{
			// The tap parameter must be an Event_CardView; any other value makes the cast throw.
			var card = (Event_CardView)((TappedEventArgs)e).Parameter;
			NavigationExtensions.PushAsync(Navigation, new EventDetailPage(card.eventData), false);
		}

		async void imgPhoto_Tapped(object sender, EventArgs e)
        {
            var img = (Xamarin.Forms.Image)sender;
            if ((img != null) && (img.Source != null))
            {
                var popup = new FullScreen_Image(img.Source, false);

                // The popup is pushed only when the stack is empty or a different popup type is on
                // top, so repeated taps don't stack identical viewers.
                if (PopupNavigation.Instance.PopupStack.Count == 0 ||
                    PopupNavigation.Instance.PopupStack.Last().GetType() != popup.GetType())
                {
                    await PopupNavigation.Instance.PushAsync(popup, true);
                }
            }
        }

        /// <summary>
        /// Returns a QR code view for codeValue, rendered and laid out at 350 by 350.
        /// </summary>
        private ZXingBarcodeImageView GenerateQR(string codeValue)
        {
            return new ZXingBarcodeImageView
            {
                BarcodeFormat = BarcodeFormat.QR_CODE,
                BarcodeOptions = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Height = 350,
                    Width = 350
                },
                BarcodeValue = codeValue,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 350,
                HeightRequest = 350,
            };
        }

		void btn_Setting_Clicked(System.Object sender, System.EventArgs e)
		{
		}

		protected override void OnSizeAllocated(double width, double height)
		{
            base.OnSizeAllocated(width, height);

            // Any exception in this block is caught and ignored. For example, an ItemsSource that
            // is not a List<Event_CardView> leaves the sizes set before the failure in place.
            try
            {
                var bannerWidth = Function_Util.ConvertDouble("500");
                var bannerHeight = Function_Util.ConvertDouble("100");

                // Uses the allocated width rather than App.ScreenWidth, so the banners follow size
                // changes after construction.
                img_ftb.HeightRequest = width / bannerWidth * bannerHeight;
                img_blog.HeightRequest = width / bannerWidth * bannerHeight;

                img_ftb.WidthRequest = width;
                img_blog.WidthRequest = width;


                if (card_event.ItemsSource != null)
                {
                    var cards = (List<Event_CardView>)card_event.ItemsSource;
                    var viewModel = (MainViewModel)BindingContext;
                    // Card heights are recomputed only when there is no view model or customer, or
                    // when the customer's JOIN_STR_ORG_CD matches the logged-in customer's.
                    if ((viewModel == null) || (viewModel.Customer == null) || (viewModel.Customer.JOIN_STR_ORG_CD == Constants.LoginCustomer.JOIN_STR_ORG_CD))
                    {
                        for (int i = 0; i < cards.Count; i++)
                        {
                            if ((Function_Util.ConvertDouble(cards[i].ImgWidth) != 0) && (App.ScreenWidth != 0))
                            {
                                var rc_width = Function_Util.ConvertDouble(cards[i].ImgWidth);
                                var rc_height = Function_Util.ConvertDouble(cards[i].ImgHeight);

                                // Keeps the image aspect ratio. For example, width 360 and an
                                // image of 720 by 1080 give 360 / 720 * 1080 = 540.
                                cards[i].ImgReSizeHeight = ((width / rc_width) * rc_height).ToString();
                            }
                            else
                            {
                                // With no usable width, the card keeps its original image height
                                // string.
                                cards[i].ImgReSizeHeight = cards[i].ImgHeight;
                            }
                        }
                        card_event.SelectedIndex = 0;
                        // The carousel takes the first card's height, so cards[0] must exist; an empty
                        // list throws and is swallowed by the catch below.
                        card_event.HeightRequest = Function_Util.ConvertDouble(cards[0].ImgReSizeHeight);
                    }
                }
            }
            catch
            {
            }
		}
	}
}
