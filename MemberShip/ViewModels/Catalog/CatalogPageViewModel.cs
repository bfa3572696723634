using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Membership.Models;
using Membership.Views;
using Membership.Views.Forms;
using Xamarin.Forms;

namespace Membership.ViewModels.Catalog
{
    /// <summary>
    /// The member list, newest joiners first: a search narrows it (SearchCriteriaUIKitPage sets
    /// IsSearching and the names), a header tap sorts it, and the add page adds to it.
    /// </summary>
    public class CatalogPageViewModel : BaseViewModel
    {
        readonly INavigation navigation;
        string sortColumn = "DateJoined";
        bool sortAscending;
        bool isSearching;
        bool showSearchResults;
        bool activityIndicatorIsVisible;

        public CatalogPageViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            Title = "Browse Members";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await LoadAsync(null, null));
            AddMemberCommand = new Command(async () => await navigation.PushModalAsync(new NavigationPage(new AddNewItemWithVMPage(this))));
            SearchCommand = new Command(SearchClicked);
            ItemHeaderTappedCommand = new Command<string>(SortBy);
            ItemSelectedCommand = new Command<Item>(async item => await navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item))));
        }

        public ObservableCollection<Item> Items { get; }

        public Command LoadItemsCommand { get; }
        public Command AddMemberCommand { get; }
        public Command SearchCommand { get; }
        public Command<string> ItemHeaderTappedCommand { get; }
        public Command<Item> ItemSelectedCommand { get; }

        /// <summary>Set by the add page after it saved a member; the list page then loads again.</summary>
        public bool RequestMemberReload { get; set; }

        public string FilteredFirstName { get; set; }
        public string FilteredLastName { get; set; }
        public string SearchMatchesCountStr { get; private set; }

        /// <summary>While a search's results are shown, the list cannot be added to and the button clears the search.</summary>
        public bool IsSearching
        {
            get { return isSearching; }
            set
            {
                SetProperty(ref isSearching, value);
                OnPropertyChanged(nameof(SearchButtonText));
            }
        }

        public bool ShowSearchResults
        {
            get { return showSearchResults; }
            set { SetProperty(ref showSearchResults, value); }
        }

        public bool AddMemberToolbarIsEnabled => App.CanAddMemberPermission && !IsSearching;
        public string AddMemberToolbarText => "Add Member";
        public string SearchButtonText => IsSearching ? "Show All" : "Search";

        public bool ActivityIndicatorIsVisible
        {
            get { return activityIndicatorIsVisible; }
            set
            {
                SetProperty(ref activityIndicatorIsVisible, value);
                OnPropertyChanged(nameof(ActivityIndicatorIsRunning));
                OnPropertyChanged(nameof(NameRowIsVisible));
            }
        }

        public bool ActivityIndicatorIsRunning => ActivityIndicatorIsVisible;
        public bool NameRowIsVisible => !ActivityIndicatorIsVisible;

        // Each column header is a name over the sort mark, shown under the column the list is sorted by.
        public string FirstNameHeader1 => "First Name";
        public string FirstNameHeader2 => SortMark("FirstName");
        public string LastNameHeader1 => "Last Name";
        public string LastNameHeader2 => SortMark("LastName");
        public string DateJoinedHeader1 => "Joined";
        public string DateJoinedHeader2 => SortMark("DateJoined");

        string SortMark(string column) => column != sortColumn ? "" : sortAscending ? "▲" : "▼";

        /// <summary>Loads the members whose first and last names contain the given ones, ignoring case.</summary>
        public async Task ExecuteLoadFilteredItemsCommand(string firstName, string lastName)
        {
            await LoadAsync(firstName, lastName);
            SearchMatchesCountStr = Items.Count + " Results";
        }

        async Task LoadAsync(string firstName, string lastName)
        {
            if (IsBusy)
                return;
            IsBusy = ActivityIndicatorIsVisible = true;
            try
            {
                IEnumerable<Item> members = await DataStore.GetItemsAsync(true);
                members = members.Where(m => Contains(m.FirstName, firstName) && Contains(m.LastName, lastName));
                Show(members);
            }
            catch (Exception)
            {
                // A failed load leaves the list as it was.
            }
            finally
            {
                IsBusy = ActivityIndicatorIsVisible = false;
            }
        }

        static bool Contains(string name, string part)
        {
            return string.IsNullOrEmpty(part) || (name ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>A tap on the sorted column turns the order round; a tap on another sorts by it, A to Z or oldest first.</summary>
        void SortBy(string column)
        {
            sortAscending = column != sortColumn || !sortAscending;
            sortColumn = column;
            Show(Items.ToList());
            foreach (var header in new[] { nameof(FirstNameHeader2), nameof(LastNameHeader2), nameof(DateJoinedHeader2) })
                OnPropertyChanged(header);
        }

        void Show(IEnumerable<Item> members)
        {
            Func<Item, object> key = sortColumn == "FirstName" ? m => m.FirstName
                                   : sortColumn == "LastName" ? m => m.LastName
                                   : (Func<Item, object>)(m => m.Joined);
            var sorted = (sortAscending ? members.OrderBy(key) : members.OrderByDescending(key)).ToList();
            Items.Clear();
            foreach (var member in sorted)
                Items.Add(member);
        }

        async void SearchClicked()
        {
            if (!IsSearching)
            {
                await navigation.PushModalAsync(new NavigationPage(new SearchCriteriaUIKitPage(this)));
                return;
            }
            IsSearching = ShowSearchResults = false;
            await LoadAsync(null, null);
        }
    }
}
