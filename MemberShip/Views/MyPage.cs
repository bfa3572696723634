/*
 * Sets up the MyPage screen: loads its layout, binds a new page model, keeps iOS content inside
 * the safe area and records one menu-click history entry.
 */
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    public partial class MyPage : ContentPage
    {
        public MyPage()
        {
            InitializeComponent();
            BindingContext = new MyPagePageModel();

            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // Logged in the constructor rather than OnAppearing, so one entry is written per page
            // instance, not each time it reappears.
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History() { PageNM_Eng = "MyPage", PageNM_Kor = "마이페이지" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
