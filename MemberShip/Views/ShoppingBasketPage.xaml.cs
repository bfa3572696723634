/*
 * Code-behind for the shopping basket page, which builds its view, attaches a fresh view model,
 * applies the iOS safe-area setting and logs a page visit on construction.
 */
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MemberShip.Data;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingBasketPage : ContentPage
    {
        public ShoppingBasketPage()
        {
            InitializeComponent();

            // Each page instance gets its own new model, so basket state shown here comes from
            // that model rather than from any earlier page.
            BindingContext = new ShoppingBasketPageModel();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), true);            
            // Runs once per page construction, not per appearance, recording both page names.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng =    "ShoppingBasketPage", 
                                                                          PageNM_Kor =    "장바구니" });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
