using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views.Forms
{
    /// <summary>The login screen; its XAML creates the LoginPageViewModel it binds.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleLoginPage : ContentPage
    {
        public SimpleLoginPage()
        {
            InitializeComponent();
        }
    }
}
