using System.Threading.Tasks;
using Membership.Models;
using Membership.Views.AboutUsUiKit;
using Membership.Views.Catalog;
using Membership.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    /// <summary>
    /// The other version's main page (Views/MainPage.xaml is the program's own): the menu beside
    /// the page chosen from it, the member list first. Named apart from that file.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : FlyoutPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>id is a MenuItemType; its page replaces the one beside the menu, and the menu closes.</summary>
        public Task NavigateFromMenu(int id)
        {
            switch ((MenuItemType)id)
            {
                case MenuItemType.Browse:
                    Detail = new NavigationPage(new CatalogListPage());
                    break;
                case MenuItemType.About:
                    Detail = new NavigationPage(new AboutUsSimplePage());
                    break;
                case MenuItemType.YearlyReport:
                    Detail = new NavigationPage(new GroupedYearlyReportPage());
                    break;
                case MenuItemType.Charts:
                    Detail = new NavigationPage(new ChartSelectionPage());
                    break;
                case MenuItemType.LogOut:
                    // Clearing the saved month means the next start asks for the login again.
                    App.IsUserLoggedIn = false;
                    (Application.Current as App).LoginDateString = "";
                    Application.Current.MainPage = new NavigationPage(new SimpleLoginPage());
                    return Task.CompletedTask;
            }
            IsPresented = false;
            return Task.CompletedTask;
        }
    }
}
