/*
 * Builds the page's UI, binds it to a new FindPageModel, turns on iOS safe-area layout and logs
 * one menu-click history entry per constructed page.
 */
using MemberShip.Data;
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    public partial class FindPage : ContentPage
    {
        public FindPage()
        {
            InitializeComponent();
            // Each page instance gets its own model, so no state carries over between visits.
            BindingContext = new FindPageModel();
        
          On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
         
            // Logged in the constructor rather than OnAppearing, so showing the same instance
            // again adds no entry.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History()
            {
                PageNM_Eng = nameof(FindPage),
                PageNM_Kor = "아이디/비번찾기"
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
