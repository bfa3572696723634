/*
 * Shows an event image chosen by the logged-in customer's store and lets the user either close the
 * popup or go on to Regist_ETC, with the outcome reported through PopupClosedTask. The constructor
 * first makes sure a customer is loaded, then looks up the image for that store's "UserInfoEvent"
 * entry, sets whether the close button is visible and records a menu click. OnAppearing creates a
 * fresh completion source, and OnDisappearing completes it with true and the current result
 * string. Callers awaiting the task therefore resume once the popup leaves the stack, whichever
 * button closed it.
 */
using MemberShip.Data;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MemberShip.Util;
using MemberShip.Views;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoEventPopup : PopupPage
    {
        private TaskCompletionSource<(bool, string)> _taskCompletionSource;

        /// <summary>
        /// Read this only after the popup has appeared, because the completion source is created in
        /// OnAppearing and is null before then.
        /// </summary>
        public Task<(bool, string)> PopupClosedTask => _taskCompletionSource.Task;

        string result = string.Empty;
        string CloseBtnShow = string.Empty;

        public UserInfoEventPopup(string closeBtnShow)
        {
            InitializeComponent();

            // Reloads the customer from the stored membership number when none is cached or the
            // store code is missing; the cached one stays when the lookup finds none.
            if (Constants.LoginCustomer == null || string.IsNullOrEmpty(Constants.LoginCustomer.JOIN_STR_ORG_CD))
            {
                string MshpNo = Xamarin.Essentials.Preferences.Get("MshpNo", "");
                string LastLoginId = Xamarin.Essentials.Preferences.Get("LoginId", "");

                Constants.LoginCustomer = Helper.GetCustomerSearch(MshpNo).FirstOrDefault() ?? Constants.LoginCustomer;
            }

            // When no customer could be loaded, a null store code is passed to the lookup.
            DTO_EventPOP EventPOP = Helper.GetEventPOP_URL(Constants.LoginCustomer?.JOIN_STR_ORG_CD, "UserInfoEvent");

            // The image source is set only when a non-empty URL comes back; otherwise the image
            // keeps the source set in XAML.
            if (EventPOP != null && !string.IsNullOrEmpty(EventPOP.EventPOP_ImgURL))
            {
                img_EventPOP.Source = EventPOP.EventPOP_ImgURL;
            }

            CloseBtnShow = closeBtnShow;
            // Only the exact string "Y" shows the close button; any other value, including null or
            // "y", hides it.
            if (CloseBtnShow == "Y")
            {
                btn_Close.IsVisible = true;
            }
            else
            {
                btn_Close.IsVisible = false;
            }

            //메뉴클릭 정보 전송
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History()
            {
                PageNM_Eng = "UserInfoEventPopup",
                PageNM_Kor = "유저정보입력팝업"
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new source is made on each appearance, so a popup shown again gives out a new task
            // instead of one that is already complete.
            _taskCompletionSource = new TaskCompletionSource<(bool, string)>();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Fires on every removal, whether by the close button or the move button, so the flag
            // is true in both cases.
            _taskCompletionSource.SetResult((true, result));
        }

        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            result = "";
            // The pop is not awaited; the awaiting caller is released later, when OnDisappearing
            // completes the task.
            PopupNavigation.Instance.PopAsync(true);
        }

        private async void btn_Move_Clicked(object sender, EventArgs e)
        {
            // The pop is awaited so the popup is gone, and its task completed, before the next
            // page is pushed.
            await PopupNavigation.Instance.PopAsync(true);

            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new Regist_ETC(), false);
        }
    }
}
