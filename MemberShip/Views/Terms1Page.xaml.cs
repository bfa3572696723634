/*
 * Shows the terms content from the given TermsData through binding, enables iOS safe-area insets,
 * and logs a menu-click history record carrying the page's English and Korean names each time the
 * page is constructed.
 */
using MemberShip.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MemberShip.Views
{
    public partial class Terms1Page : ContentPage
    {        
        public Terms1Page(TermsData terms)
        {
            InitializeComponent();
            BindingContext = terms;
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            DTO_MenuClick_History VO = new DTO_MenuClick_History();
            VO.PageNM_Eng = "Terms1Page";
            VO.PageNM_Kor = "이용약관내용";
            Helper.Insert_MenuClick_History(VO);
        }

        protected override void OnAppearing()
        {
            
            base.OnAppearing();
        }       

    }
}
