using System;
using System.Threading.Tasks;

using FFImageLoading.Transformations;
using FFImageLoading.Work;

using MemberShip.Service;
using MemberShip.Utils;
using MemberShip.ViewModels;

using Newtonsoft.Json;

using Rg.Plugins.Popup.Services;

using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoffeeStamp : ContentPage
    {        
        private bool is_bot = false;
        private bool is_top = true;
        private bool is_up =false;

        public CoffeeStamp()
        {
            InitializeComponent();            
        }
       
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The board data must be loaded before MakeStamp runs, because the stamps are drawn
            // from it. Marking notifications as read comes last, after the card is shown.
            await API_GetBoardList();
            await MakeStamp();
            await ClickStampCheck();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private async void OnFeedbackMsg(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This reloads and redraws the card but does not mark notifications as read again.
        /// </summary>
        private async void OnEventPage(object sender, EventArgs e)
        {
            await API_GetBoardList();
            await MakeStamp();
        }

        /// <summary>
        /// 알림 읽음 체크
        /// </summary>
        /// <returns></returns>
        private async Task ClickStampCheck()
        {
            // A missing brand code, user id or ticket in Preferences is sent as an empty string
            // rather than stopping the call.
            await API.API_CUSTOMERBRANDNOTIFYREAD(Preferences.Get("AppBrandCd", string.Empty), Preferences.Get("login_uid", string.Empty), Preferences.Get("AppMTicket", string.Empty));
        }
    }
}
