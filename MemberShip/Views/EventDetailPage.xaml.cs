/*
 * Shows an event's details and sizes its attached images to fit the width. The constructor scales
 * each image's height to the app's screen width, binds the event data, turns on the iOS safe area
 * and logs the page visit. OnSizeAllocated repeats the scaling with the width the page is actually
 * given, so heights follow later layout changes. Tapping an image opens it in a full-screen popup,
 * unless a popup of that type is already on top.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using System.Linq;
using MemberShip.Data;
using MemberShip.Util;
namespace MemberShip.Views
{
    public partial class EventDetailPage : ContentPage
    {

        public EventDetailPage(EventData model)
        {
            InitializeComponent();
            // When Event_Img_lists is null, no resized heights are set at all.
            if(model.Event_Img_lists!=null)
            {
                for (int i = 0; i < model.Event_Img_lists.Count; i++)
                {
                    // Scaling only happens when both the image width and App.ScreenWidth are
                    // nonzero, which keeps the division below from dividing by zero.
                    if (Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgWidth) != 0 && App.ScreenWidth != 0)
                    {
                        var ImgWidth = Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgWidth);
                        var ImgHeight = Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgHeight);
                        var ScreenWidth = Function_Util.ConvertDouble(App.ScreenWidth.ToString());

                        // Keeps the aspect ratio: an 800x600 image on a 400-wide screen gives 400
                        // / 800 * 600 = 300.
                        var resizedHeight = ScreenWidth / ImgWidth * ImgHeight;
                        model.Event_Img_lists[i].ImgReSizeHeight = resizedHeight.ToString();
                    }
                    else
                    {
                        // Fallback: the original height string is copied unscaled.
                        model.Event_Img_lists[i].ImgReSizeHeight = model.Event_Img_lists[i].ImgHeight;
                    }


                }
            }

            // The binding context is set only after every ImgReSizeHeight is filled, so the first
            // binding pass reads the computed heights.
            BindingContext = model;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            // Records the visit with the event's store code and idx.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History
            {
                PageNM_Eng = "EventDetailPage",
                PageNM_Kor = "이벤트상세",
                TempValue1 = model.store_master_store_code.ToString(),
                TempValue2 = model.idx.ToString()
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void imgPhoto_Tapped(object sender, EventArgs e)
        {
            // The check compares exact types, so a subclass of CachedImage or Image matches
            // neither branch and the tap does nothing.
            if (sender.GetType() == typeof(CachedImage))
            {
                CachedImage img = (CachedImage)sender;
                if (img != null && img.Source != null)
                {
                    var pop = new Popups.FullScreen_Image(img.Source, false);

                    // Skips the push when the top popup is already a FullScreen_Image, so repeated
                    // taps don't stack copies.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0 ||
                            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().GetType() != pop.GetType())
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pop);
                    }
                }
            }
            else if (sender.GetType() == typeof(Image))
            {
                Image img = (Image)sender;
                if (img != null && img.Source != null)
                {
                    var pop = new Popups.FullScreen_Image(img.Source, false);

                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0 ||
                            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().GetType() != pop.GetType())
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pop);
                    }
                }
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            try
            {

                if (BindingContext != null)
                {
                    // The cast assumes the context is EventData; any other type throws, and the
                    // empty catch swallows the error.
                    EventData model = (EventData)BindingContext;
                    if (model.Event_Img_lists != null)
                    {
                        for (int i = 0; i < model.Event_Img_lists.Count; i++)
                        {
                            // The guard still requires App.ScreenWidth to be nonzero, even though
                            // the height below is computed from the allocated width.
                            if (Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgWidth) != 0 && App.ScreenWidth != 0)
                            {
                                {
                                    var ImgWidth = Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgWidth);
                                    var ImgHeight = Function_Util.ConvertDouble(model.Event_Img_lists[i].ImgHeight);
                                    // Uses the width passed to OnSizeAllocated, so the heights
                                    // track the page's current width instead of the width read at
                                    // startup.
                                    var ScreenWidth =  width;

                                    var resizedHeight = ScreenWidth / ImgWidth * ImgHeight;
                                    model.Event_Img_lists[i].ImgReSizeHeight = resizedHeight.ToString();
                                }

                            }
                            else
                            {
                                model.Event_Img_lists[i].ImgReSizeHeight = model.Event_Img_lists[i].ImgHeight;
                            }


                        }
                    }

                }
            }
            catch { }
        }
    }
}
