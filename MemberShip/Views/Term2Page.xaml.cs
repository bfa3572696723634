/*
 * Displays the TermsData passed to the constructor through data binding, pads content inside the
 * iOS safe area, and logs one page-visit record per construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using MemberShip.Data;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Terms2Page : ContentPage
    {
        public Terms2Page(TermsData terms)
        {
            InitializeComponent();
            // XAML bindings on this page resolve against the supplied terms object.
            this.BindingContext = terms;
            On<iOS>().SetUseSafeArea(true);

            // The visit is recorded only when the page is constructed, not on each appearance.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History
            {
                PageNM_Eng = "Terms2Page",
                PageNM_Kor = "이용약관내용"
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


    }
}
