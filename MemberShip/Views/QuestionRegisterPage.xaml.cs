/*
 * Builds the page from its XAML, gives it a fresh view model, keeps content inside the iOS safe
 * area, and records a menu-click history entry once per construction.
 */
using FFImageLoading.Forms;
using MemberShip.Data;
using MemberShip.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionRegisterPage : ContentPage
    {
        public QuestionRegisterPage()
        {
            InitializeComponent();
            // Each new page instance gets its own view model, so no state carries over between
            // visits.
            BindingContext = new QuestionRegisterPageModel();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // Logged in the constructor, not in OnAppearing, so returning to an existing page
            // instance adds no entry.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "QuestionRegisterPage", PageNM_Kor = "질문등록" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
