/*
 * Binds an event-list view model to the page, hands a menu-click history entry with English and
 * Korean page names to Helper.Insert_MenuClick_History on construction, and re-applies iOS
 * safe-area insets as list margins on every appearance.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventListPage : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reapplied on each appearance so the list margin follows the insets iOS currently
            // reports for the page.
            eventlistView.Margin = this.On<iOS>().SafeAreaInsets();
        }

        public EventListPage()
        {
            InitializeComponent();

            BindingContext = new ViewModel.EventListPageModel();

            Data.DTO_MenuClick_History menuHistory = new Data.DTO_MenuClick_History();

            menuHistory.PageNM_Eng = "EventListPage";
            menuHistory.PageNM_Kor = "이벤트";

            Helper.Insert_MenuClick_History(menuHistory);
        }


    }
}
