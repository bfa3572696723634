/*
 * Code-behind for an about page whose constructor builds the compiled XAML layout, plus a tap
 * handler that opens a fixed web page in the browser.
 */
using Membership.ViewModels.AboutUsUiKit;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Membership.Views.AboutUsUiKit
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsSimplePage : ContentPage
    {
        public AboutUsSimplePage()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }

        private async void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            // SystemPreferred lets the platform show the page in an in-app browser where one is
            // available.
            await Browser.OpenAsync("https://appmaker.example/About/#privacypolicy", BrowserLaunchMode.SystemPreferred);
        }
    }
}
