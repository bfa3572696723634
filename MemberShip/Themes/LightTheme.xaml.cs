using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Themes
{
    /// <summary>The app-wide colours the other version's pages look up by key.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
