/*
 * Builds a page bound to QuestionPageModel, logs one menu-click entry per construction, and
 * reloads board data on every appearance.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionPage : ContentPage
    {
        public QuestionPage()
        {
            InitializeComponent();

            // OnAppearing casts this back to QuestionPageModel, so a different binding context
            // would make its GetBoardData call throw.
            BindingContext = new ViewModel.QuestionPageModel();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true); 
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History { PageNM_Eng = "QuestionPage" , PageNM_Kor = "나의질문" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing(); 
            (BindingContext as ViewModel.QuestionPageModel).GetBoardData();
        }
    }
}
