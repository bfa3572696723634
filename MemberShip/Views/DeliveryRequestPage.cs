/*
 * Delivery request page that binds a fresh DeliveryRequestPageModel, enables the iOS safe area,
 * records a menu-click history entry once per construction, and rewrites the delivery date entry
 * through Function_Util.DaySet_NoMSG whenever it loses focus with text.
 */
using MemberShip.Controls;
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    /// <summary>
    /// 배달요청
    /// </summary>
    public partial class DeliveryRequestPage : ContentPage
    {


        public DeliveryRequestPage()
        {
            InitializeComponent();
            this.BindingContext = new DeliveryRequestPageModel();

            // Only affects iOS, keeping content clear of the notch and home-indicator areas.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // Logged in the constructor, not OnAppearing, so returning to an existing instance
            // adds no entry.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "DeliveryRequestPage", PageNM_Kor = "배달요청" });
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void txt_DELI_DT_Unfocused(object sender, FocusEventArgs e)
        {
            // An empty field is left as is rather than passed to DaySet_NoMSG.
            if (!string.IsNullOrEmpty(txt_DELI_DT.Text))
            {
                txt_DELI_DT.Text = Function_Util.DaySet_NoMSG(txt_DELI_DT.Text);
            }
        }
    }
}
