/*
 * Login page code-behind: it loads its XAML and binds a new LoginPageModel from
 * MemberShip.ViewModel.
 */
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginPageModel();
        }
    }
}
