/*
 * Backs a question board list: BoardDataList stays null until GetBoardData loads the logged-in
 * member's entries through Helper by MSHP_NO. RegisterCommand opens the registration page through
 * the same-type check in NavigationExtensions.
 */
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.Views;
using Rg.Plugins.Popup.Extensions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class QuestionPageModel : BaseViewModel
    {
        public QuestionPageModel()
        {

        }

        ObservableCollection<BoardData> boardDataList;
        public ObservableCollection<BoardData> BoardDataList
        {
            get { return boardDataList; }
            set { boardDataList = value; OnPropertyChanged(nameof(BoardDataList)); }
        }

        public ICommand DetailCommand => new Command(OnDetail);

        private void OnDetail()
        {
        }

        public ICommand SearchBoardCommand => new Command<string>(searchText =>
        {
        });


        public ICommand RegisterCommand => new Command(OnRegister);

        private void OnRegister()
        {
            QuestionRegisterPage page = new QuestionRegisterPage();
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, page, true);
        }

        public void GetBoardData()
        {
            // Requires Constants.LoginCustomer to be set; the constructor does not call this, so
            // the owner must.
            BoardDataList = Helper.GetQnaData(Constants.LoginCustomer.MSHP_NO);
        }


    }
}
