/*
 * Builds the password-change page: binds a new view model, keeps content inside the iOS safe area,
 * and records a menu-click history entry.
 */
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
            BindingContext = new ChangePasswordPageModel();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            // Done in the constructor, so one entry is recorded per page instance, not per
            // appearance.
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History()
            {
                PageNM_Eng = "ChangePasswordPage",
                PageNM_Kor = "비밀번호변경"
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
