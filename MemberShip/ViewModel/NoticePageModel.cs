/*
 * Loads notices for the logged-in customer's home store and filters them in memory. GetBoardData
 * must run before any search: it keeps the full list in allBoards and shows it in BoardDataList.
 * Search then rebuilds BoardDataList from allBoards without another server call.
 */
using MemberShip.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class NoticePageModel : BaseViewModel
    {
        /// <summary>
        /// When true, the first notice in the loaded list starts expanded.
        /// </summary>
        bool isFirstExpand;

        public ObservableCollection<BoardData> BoardDataList
        {
            get { return boardDataList; }
            set
            {
                boardDataList = value;
                OnPropertyChanged("BoardDataList");
            }
        }
        private ObservableCollection<BoardData> boardDataList;
        private ObservableCollection<BoardData> allBoards = new ObservableCollection<BoardData>();

        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }
        private Customer customer;

        public NoticePageModel(bool IsFirstExpand = false)
        {
            isFirstExpand = IsFirstExpand;
        }

        public ICommand DetailCommand
        {
            get
            {
                return new Command(OnDetail);
            }
        }

        public ICommand SearchBoardCommand
        {
            get
            {
                return new Command<string>(new Action<string>((searchText) =>
                {
                    // Case-sensitive ordinal substring match over the title and body joined by a
                    // space; a null search text matches every notice and restores the full list.
                    BoardDataList = new ObservableCollection<BoardData>(allBoards.Where(b => (b.title + " " + b.cntt).Contains(searchText ?? "")));
                }));
            }
        }

        void OnDetail()
        {

        }

        public void GetBoardData()
        {
            Customer = Constants.LoginCustomer;
            ObservableCollection<BoardData> oBoards = Helper.GetNoticeData(Customer.JOIN_STR_ORG_CD);
            if (isFirstExpand && oBoards != null && oBoards.Count > 0)
            {
                oBoards[0].isexpand = true;
            }
            // A null result leaves search with an empty source, while BoardDataList itself is set
            // to null.
            allBoards = oBoards ?? new ObservableCollection<BoardData>();
            BoardDataList = oBoards;
        }
    }
}
