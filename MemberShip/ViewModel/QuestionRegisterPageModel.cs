/*
 * Holds a new BoardData for the registration form and submits its title and cntt, together with
 * the logged-in member's MSHP_NO, through Helper.
 */
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.Views;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class QuestionRegisterPageModel : BaseViewModel
    {
        BoardData boardData;
        public BoardData BoardData
        {
            get { return boardData; }
            set { boardData = value; OnPropertyChanged(nameof(BoardData)); }
        }

        public QuestionRegisterPageModel()
        {
            BoardData = new BoardData();
        }
        public ICommand RegisterCommand => new Command(OnRegister);

        private void OnRegister()
        {
            ResponseData response = Helper.RegterQnaData(BoardData.title, BoardData.cntt, Constants.LoginCustomer.MSHP_NO);
            // Only status "success" counts; anything else shows response.msg. The alert is not
            // awaited, so the pop starts while it is still open.
            if (response.status == "success")
            {
                Application.Current.MainPage.DisplayAlert("등록완료", "질문이 등록되었습니다.", "Ok");
                Application.Current.MainPage.Navigation.PopAsync();
            }
            else
                Application.Current.MainPage.DisplayAlert("등록실패", response.msg, "Ok");
        }


    }
}
