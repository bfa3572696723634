/*
 * Page code-behind that binds a delivery-receipt list view model, logs a menu-click history entry
 * on construction, and refreshes the delivery list whenever the page appears.
 */
namespace MemberShip.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

    public partial class DeliveryReceiptListPage : ContentPage
    {
        public DeliveryReceiptListPage()
        {
            InitializeComponent();
            BindingContext = new ViewModel.DeliveryReceiptListPageModel();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History() { PageNM_Eng = "DeliveryReceiptListPage", PageNM_Kor = "배달접수내역" });
        }
        /// <summary>
        /// The cast expects BindingContext to still be the view model set in the constructor; any
        /// other object makes the "as" cast yield null and the refresh call throw.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ViewModel.DeliveryReceiptListPageModel).SetDeliveryList();
        }
    }
}
