/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in XAML and hidden at
 * design time.
 */
namespace Membership.Views {
    using Membership.ViewModels;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage {
        
        public AboutPage() {
            // Builds the XAML-defined layout; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
