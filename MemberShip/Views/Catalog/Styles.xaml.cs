/*
 * Backs a XAML resource dictionary whose compiled entries load when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call, the dictionary holds none of its XAML-declared resources.
            InitializeComponent();
        }
    }
}
