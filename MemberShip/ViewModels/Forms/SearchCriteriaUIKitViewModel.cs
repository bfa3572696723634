using Membership.ViewModels.Catalog;
using Membership.Views.Forms;
using Xamarin.Forms;

namespace Membership.ViewModels.Forms
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class SearchCriteriaUIKitViewModel : LoginViewModel
    {
        // Storing the binding values in different variables so that it supports Refreshing the page.
        // If we bind the properties directly, when a user enters some value, it will return null untill we 
        // press "enter / return" key in the keyboard due to binding of UI elements having UpdateSourceTrigger=PropertyChanged.
        string firstNameEntry;
        string lastNameEntry;
        Command cancelCommand;

        private INavigation navigation;
        public INavigation Navigation
        {
            get { return navigation; }
            set { navigation = value; }
        }
        public CatalogPageViewModel CPVM { get; set; }

        public SearchCriteriaUIKitViewModel(INavigation _navigation, CatalogPageViewModel cpvm = null)
        {
            navigation = _navigation;
            CPVM = cpvm;
            SearchCommand = new Command(SearchClicked);
        }
        public Command SearchCommand { get; set; }
        /// <summary>
        /// Runs as async void because Command takes a synchronous delegate.
        /// </summary>
        async void SearchClicked(object obj)
        {
            string firstName = string.Empty;
            string lastName = string.Empty;
            // Null or whitespace-only entries fall back to empty so Trim never runs on null; "
            // Ann " becomes "Ann".
            if (!string.IsNullOrWhiteSpace(this.FirstName)) { firstName = this.FirstName; }
            if (!string.IsNullOrWhiteSpace(this.LastName)) { lastName = this.LastName; }
            firstName = firstName.Trim();
            lastName = lastName.Trim();
            // With both names empty the search is ignored and the modal stays open.
            if (firstName == string.Empty && lastName == string.Empty)
            {
                return;
            }
            // Launch search results page
            CPVM.IsSearching = true; // Action is the flag to launch the results page
            // The trimmed names are passed on, not the raw bound text.
            CPVM.FilteredFirstName = firstName;
            CPVM.FilteredLastName = lastName;
            CPVM.ShowSearchResults = true;
            // Modal is closed only after all search flags are set.
            await Navigation.PopModalAsync();
        }

        public Command CancelCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance.
                return cancelCommand ?? (cancelCommand = new Command(CancelClicked));
            }
        }

        async void CancelClicked(object obj)
        {
            await Navigation.PopModalAsync();
        }

        public string FirstName
        {
            get => firstNameEntry;
            set => SetProperty(ref firstNameEntry, value);
        }

        public string LastName
        {
            get => lastNameEntry;
            set => SetProperty(ref lastNameEntry, value);
        }
    }
}
