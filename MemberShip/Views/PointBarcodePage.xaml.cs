/*
 * Builds the point barcode page with its view model and iOS safe-area layout, then logs a
 * menu-click history entry carrying the page's Korean and English names.
 */
using MemberShip.Data;
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
namespace MemberShip.Views
{
	public partial class PointBarcodePage : ContentPage
	{
        public PointBarcodePage()
		{
			InitializeComponent();
			BindingContext = new PointBarcodePageViewModel();
			this.On<iOS>().SetUseSafeArea(true);

            // This logging sits in the constructor, so it runs once per page instance, not each
            // time the page reappears.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History()
            {
                PageNM_Kor = "포인트적립",
                PageNM_Eng = "PointBarcodePage"
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }   
}
