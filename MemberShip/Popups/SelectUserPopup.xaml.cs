/*
 * Shows a list of customers to pick from, with each name masked by replacing its second character
 * with an asterisk. Back button presses and background taps don't dismiss it. Selecting a row
 * hands that customer to OnSelectUser subscribers and then pops the popup.
 */
using MemberShip.Data;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUserPopup : PopupPage
    {
        public List<Customer> CustomerList { get; set; }
        public event EventHandler<Customer> OnSelectUser;
        public SelectUserPopup(List<Customer> customerList)
        {
            InitializeComponent();
            CustomerList = customerList;
            // Rewrites the given Customer objects in place, so the caller's list also sees masked
            // names; for example "ABC" becomes "A*C", while a one-character name stays unchanged.
            CustomerList.ForEach(c =>
            {
                char[] nameChars =  c.MSHP_NM.ToCharArray();
                // Copied before MSHP_NM is overwritten below, so the full name stays available.
                c.SearchKeyword = c.MSHP_NM;
                string maskedName = "";
                var index = 0;
                foreach (var ch in nameChars)              
                {
                    maskedName += (index == 1 ? "*" : ch.ToString());
                    index++;
                }
                c.MSHP_NM = maskedName;
            });
            CloseWhenBackgroundIsClicked = false;
            BindingContext = this;
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History{PageNM_Eng = "SelectUserPopup",PageNM_Kor = "가입회원리스트" });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so within this class the popup
            // closes only through a row selection.
            return true;
        }

        void ClosePopup()
        {
            Navigation.PopPopupAsync();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            DisplayAlert("선택", "행을 선택해주세요!", "Ok");
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectItem = (Customer)e.SelectedItem;
            OnSelectUser.Invoke(this, selectItem);
            ClosePopup();
        }
    }
}
