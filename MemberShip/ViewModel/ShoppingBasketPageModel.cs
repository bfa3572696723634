/*
 * Backs the shopping basket screen. The constructor fills BasketList from GetMember with six fixed
 * entries, each checked, with count 1 and price 5000. Each of the five commands calls a handler
 * that shows a one-button alert with a fixed message on the main page. None of the handlers reads
 * or changes BasketList.
 */
using MemberShip.Model;
using MemberShip.Util;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class ShoppingBasketPageModel : BaseViewModel
    {
        #region ICommand
        /// <summary>
        /// Each get builds a new Command. The handlers do not await their alerts, so they return
        /// while the alert is still open.
        /// </summary>
        public ICommand ContinueShoppingCommand => new Command(OnContinueShopping);

        public ICommand OrderingCommand => new Command(OnOrdering);
        public ICommand CheckedItemsDeleteCommand => new Command(OnCheckedItemsDeleteCommand);
        public ICommand ItemsTotalCheckedCommand => new Command(OnItemsTotalCheckedCommand);
        public ICommand ListItemCheckedCommand => new Command<object>(OnListItemCheckedCommand);
        #endregion ICommand

        #region ListModel
        private ObservableCollection<ShoppingBasketListItemModel> _basketList;

        /// <summary>
        /// Replacing the collection raises PropertyChanged for BasketList; adds and removes on the
        /// existing collection notify through ObservableCollection instead.
        /// </summary>
        public ObservableCollection<ShoppingBasketListItemModel> BasketList
        {
            get { return _basketList; }
            set
            {
                _basketList = value; OnPropertyChanged(nameof(BasketList));
            }
        }

        #endregion ListModel

        #region Function
        public ShoppingBasketPageModel()
        {
            BasketList = GetMember();
        }

        /// <summary>
        /// Builds a fresh collection on every call. Assigning its result to BasketList again
        /// discards any checks or counts changed on the previous collection.
        /// </summary>
        public ObservableCollection<ShoppingBasketListItemModel> GetMember()
        {
            return new ObservableCollection<ShoppingBasketListItemModel>{
                 new ShoppingBasketListItemModel()
                {
                    // All six entries share the same name, colour, count and price, so only their
                    // position in the collection tells them apart.
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
                  new ShoppingBasketListItemModel()
                {
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
                   new ShoppingBasketListItemModel()
                {
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
                    new ShoppingBasketListItemModel()
                {
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
                  new ShoppingBasketListItemModel()
                {
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
                  new ShoppingBasketListItemModel()
                {
                    IsChecked = true,
                    ItemImage ="",
                    ItemColor="화이트",
                    ItemCount=1,
                    ItemName="프랑코 페달 대용량 분리수거함",
                    ItemPrice=5000
                    },
            };


        }
        #endregion Function

        #region Action
        private void OnContinueShopping()
        {
            Application.Current.MainPage.DisplayAlert("Menu", "쇼핑계속하기", "Ok");
        }

        private void OnOrdering()
        {
            Application.Current.MainPage.DisplayAlert("Menu", "주문하기", "Ok");
        }

        private void OnCheckedItemsDeleteCommand()
        {
            Application.Current.MainPage.DisplayAlert("Menu", "선택된 아이템이 삭제되었습니다.", "Ok");
        }

        private void OnItemsTotalCheckedCommand()
        {
            Application.Current.MainPage.DisplayAlert("Menu", "전체항목이 선택되었습니다.", "Ok");
        }

        /// <summary>
        /// The parameter is ignored, so the alert is the same whichever item was checked.
        /// </summary>
        private void OnListItemCheckedCommand(object o)
        {
            Application.Current.MainPage.DisplayAlert("Menu", "항목이 선택되었습니다.", "Ok");
        }
        #endregion Action
    }
}
