/*
 * Shows one event popup described by a DTO_EventPOP and reports how it was dismissed. The
 * constructor sizes the image to the screen width, shows or hides each button from the DTO's Y/N
 * flags, and logs the view. Each button handler writes the user's choice back to the DTO, records
 * it through Helper, and pops the popup. Popping triggers OnDisappearing, which completes
 * PopupClosedTask with the text in result, so a caller awaiting the task learns whether the user
 * went on to another page.
 */
using MemberShip.Data;
using MemberShip.Util;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventPopup : PopupPage
    {
        DTO_EventPOP m_EventPOP;
        /// <summary>
        /// Created in OnAppearing, so PopupClosedTask must be read only after the page has
        /// appeared. Each appearance makes a new source.
        /// </summary>
        private TaskCompletionSource<(bool, string)> _taskCompletionSource;
        public Task<(bool, string)> PopupClosedTask => _taskCompletionSource.Task;
        /// <summary>
        /// Set to "break" only when the move button opens a page. Otherwise it stays empty.
        /// </summary>
        string result = string.Empty;
        public EventPopup(DTO_EventPOP _EventPOP)
        {
            InitializeComponent();
            // If there is no logged-in customer or it lacks an org code, the customer is reloaded
            // from the stored membership number. The first match is taken, or null if the search
            // returns nothing.
            if (Constants.LoginCustomer == null || string.IsNullOrEmpty(Constants.LoginCustomer.JOIN_STR_ORG_CD))
            {
                var MshpNo = Preferences.Get("MshpNo", "");
                var LoginId = Preferences.Get("LoginId", "");
                var Lst_Customer = Helper.GetCustomerSearch(MshpNo);
                Constants.LoginCustomer = Lst_Customer.FirstOrDefault();
            }

            try
            {
                // Scales the image height to keep its aspect ratio at full screen width. For
                // example, 600×900 on a 360-wide screen gives 360/600×900 = 540. A zero width
                // falls back to the raw height.
                if (Function_Util.ConvertDouble(_EventPOP.ImgWidth) != 0 && App.ScreenWidth != 0)
                {
                    var _ImgWidth = Function_Util.ConvertDouble(_EventPOP.ImgWidth);
                    var _ImgHeight = Function_Util.ConvertDouble(_EventPOP.ImgHeight);
                    var _ScreenWidth = Function_Util.ConvertDouble(App.ScreenWidth.ToString());
                    _EventPOP.ImgReSizeHeight = ((_ScreenWidth / _ImgWidth) * _ImgHeight).ToString();
                }
                else
                {
                    _EventPOP.ImgReSizeHeight = _EventPOP.ImgHeight;
                }
                img_EventPOP.HeightRequest = Function_Util.ConvertDouble(_EventPOP.ImgReSizeHeight);
            }
            catch
            {

            }

            if (!string.IsNullOrEmpty(_EventPOP.EventPOP_ImgURL))
            {
                img_EventPOP.Source = _EventPOP.EventPOP_ImgURL;
            }

            // Only an explicit "N" hides the close button. Any other value, including null, shows
            // it.
            if (_EventPOP.CloseBtnShow == "Y")
            {
                btn_Close.IsVisible = true;
            }
            else if (_EventPOP.CloseBtnShow == "N")
            {
                btn_Close.IsVisible = false;
            }
            else
            {
                btn_Close.IsVisible = true;
            }


            if (_EventPOP.NeverOpenYN == "Y")
            {
                btn_NeverClose.IsVisible = true;
            }
            else
            {
                btn_NeverClose.IsVisible = false;
            }

            if (_EventPOP.DayOne_YN == "Y")
            {
                btn_DayOne.IsVisible = true;
            }
            else
            {
                btn_DayOne.IsVisible = false;
            }

            if (!string.IsNullOrEmpty(_EventPOP.PageNM_Eng))
            {
                // Popups with this exact name keep the button caption set in XAML.
                if (_EventPOP.POP_NM != "정보입력이벤트")
                {
                    btn_Move.Text = "보러가기";
                }
            }
            else
            {
                btn_Move.IsVisible = false;
            }

            m_EventPOP = _EventPOP;
            //로그남기기
            var History = new DTO_MenuClick_History
            {
                PageNM_Eng = "EventPopup",
                PageNM_Kor = "이벤트팝업",
                TempValue1 = m_EventPOP.EventSeq,
            };
            Helper.Insert_MenuClick_History(History);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _taskCompletionSource = new TaskCompletionSource<(bool, string)>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completes with true on every close. The string tells the caller which path ended the
            // popup.
            _taskCompletionSource.SetResult((true, result));
        }

        private async void btn_Close_Clicked(object sender, EventArgs e)
        {
            result = "";
            // Both flags are cleared so a plain close is recorded as neither "never again" nor
            // "for today".
            m_EventPOP.NeverOpenYN = "N";
            m_EventPOP.DayOne_YN = "N";
            Helper.Insert_Event_POP_UP_ReadUser(m_EventPOP);
            await PopupNavigation.Instance.PopAsync(false);
        }

        private void btn_NeverClose_Clicked(object sender, EventArgs e)
        {
            result = "";
            m_EventPOP.NeverOpenYN = "Y";
            m_EventPOP.DayOne_YN = "N";
            Helper.Insert_Event_POP_UP_ReadUser(m_EventPOP);
            PopupNavigation.Instance.PopAsync(false);
        }
        private async void btn_Move_Clicked(object sender, EventArgs e)
        {
            //열어주기
            Function_Util function_util = new Function_Util();
            var PageType = function_util.SearchPageType(m_EventPOP.PageNM_Eng);

            // When no page type matches, an alert is shown and the popup stays open with nothing
            // recorded.
            if (PageType == null)
            {
                await Application.Current.MainPage.DisplayAlert("오류발생", "페이지가 존재 하지 않습니다!.", "Ok");
                return;
            }


            m_EventPOP.NeverOpenYN = "N";
            m_EventPOP.DayOne_YN = "N";
            Helper.Insert_Event_POP_UP_ReadUser(m_EventPOP);

            // Set before the pop, so OnDisappearing reports it.
            result = "break";
            // The page is built through its parameterless constructor. The push is not awaited
            // before the popup is popped.
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, Activator.CreateInstance(PageType) as Page, false);
            await PopupNavigation.Instance.PopAsync(false);
        }

        private async void btn_DayOne_Clicked(object sender, EventArgs e)
        {
            result = "";
            m_EventPOP.NeverOpenYN = "N";
            m_EventPOP.DayOne_YN = "Y";
            Helper.Insert_Event_POP_UP_ReadUser(m_EventPOP);
            await PopupNavigation.Instance.PopAsync(false);
        }
    }
}
