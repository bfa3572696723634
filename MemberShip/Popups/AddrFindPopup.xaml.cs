/*
 * Popup page for picking an address: it binds to a new AddrFindPopupModel, records its opening in
 * the menu-click history, and focuses the search box once shown. Selecting a list item hands the
 * model's SelectAddress to OnFindAddressCompleted subscribers, then closes the popup.
 */
using System;
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.ViewModel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddrFindPopup : PopupPage
    {
        public event EventHandler<AddressCLS> OnFindAddressCompleted;
        public AddrFindPopup()
        {
            InitializeComponent();
            
            // Tapping outside the popup does not dismiss it.
            CloseWhenBackgroundIsClicked = false;            
            
            BindingContext = new AddrFindPopupModel();
            
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "AddrFindPopup", PageNM_Kor = "주소검색" });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The short delay lets the page finish appearing before the search box takes focus.
            await System.Threading.Tasks.Task.Delay(50);
            txt_Search.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            ClosePopup();
            // Returning true marks the back press as handled, so the popup is closed only through
            // ClosePopup.
            return true;
        }
        private void ClosePopup()
        {
            Navigation.PopPopupAsync();
        }

       private void Button_Clicked(object sender, EventArgs e)
       {
            Navigation.PopPopupAsync();
       }
       private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
       {
            // A handler must be attached before any item is selected, because Invoke on an event
            // with no subscribers throws.
            OnFindAddressCompleted.Invoke(this, (BindingContext as AddrFindPopupModel).SelectAddress);
            ClosePopup();
       }

        private void Button_Clicked_1(object sender, EventArgs e)
        {

        }
    }
}
