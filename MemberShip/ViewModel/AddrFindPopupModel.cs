/*
 * Backs an address-search popup: the view binds SearchText and AddressSearchCommand, and a search
 * calls Helper.GetAddrFind for page currentPage with pageSize rows in JSON form, then replaces
 * FindAddressList so the list view is notified. GetFirstPageData runs the same lookup but appends
 * to the existing list, or shows a no-results alert when the lookup returns null or nothing. Since
 * currentPage starts at 1 and is not changed here, every lookup asks for page 1 of 10 rows.
 */
using MemberShip.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json;

namespace MemberShip.ViewModel
{
    internal class AddrFindPopupModel : INotifyPropertyChanged
    {
        private const int pageSize = 10; 
        private int currentPage = 1;
        /// <summary>
        /// Search and first-page lookups always request currentPage, so later pages are never asked
        /// for.
        /// </summary>
        private int totalCount = 1000;

        //주소리스트
        public List<AddressCLS> _findAddressList;
        public List<AddressCLS> FindAddressList
        {
            get { return _findAddressList; }
            set
            {
                _findAddressList = value;
                OnPropertyChanged(nameof(FindAddressList));
            }
        }

        private bool _isBusy;
        /// <summary>
        /// Each read of this property builds a new Command bound to OnAddressSearch.
        /// </summary>
        public ICommand AddressSearchCommand => new Command(OnAddressSearch);

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        private string searchText;

        /// <summary>
        /// 검색어
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }
        private AddressCLS selectAddress;
        /// <summary>
        /// 선택된 주소
        /// </summary>
        public AddressCLS SelectAddress
        {
            get { return selectAddress; }
            set
            {
                selectAddress = value;
                OnPropertyChanged(nameof(SelectAddress));
            }
        }

        public AddrFindPopupModel() { }  

        /// <summary>
        /// Returns Helper's list directly on the calling thread, using whatever SearchText holds at
        /// call time; the pageSize parameter hides the constant of the same name, and callers pass
        /// that constant.
        /// </summary>
        public List<AddressCLS> GetFindAddressAsync(int pageIndex, int pageSize)
        {
            return Helper.GetAddrFind(pageIndex.ToString(), pageSize.ToString(), SearchText, "json");

        }

        /// <summary>
        /// 첫주소 조회
        /// </summary>
        private void GetFirstPageData()
        {
            List<AddressCLS> addresses = GetFindAddressAsync(currentPage, pageSize);
            if (addresses == null || addresses.Count == 0)
            {
                Application.Current.MainPage.DisplayAlert("결과없음", "검색된 주소가 없습니다.", "확인");
            }
            else
            {
                // AddRange changes the list in place without going through the setter, so no
                // FindAddressList change notification is raised here.
                FindAddressList.AddRange(addresses);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 주소검색
        /// </summary>
        private void OnAddressSearch() => FindAddressList = GetFindAddressAsync(currentPage, pageSize);        

        /// <summary>
        /// Wraps the given list in a task run on the thread pool; the task's result is the same
        /// list reference, not a copy.
        /// </summary>
        private Task<List<AddressCLS>> GetListAsync(List<AddressCLS> findAddressList)
        {
            return Task.Run(() =>
            {
                return findAddressList;
            });
        }

  
    }
}
