/*
 * Sets a FaqPageModel as binding context when the page is built, and asks it for FAQ data each
 * time the page shows.
 */
using MemberShip.Behavior;
using MemberShip.Data;
using MemberShip.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaqPage : ContentPage
    {
        public FaqPage()
        {
            InitializeComponent();
            BindingContext = new FaqPageModel();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // Runs once per page construction, not on every appearance.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "FaqPage", PageNM_Kor = "FAQ" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (this.BindingContext as FaqPageModel).GetFaqData();
        }
    }
}
