using Membership.ViewModels.Catalog;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogListPage : ContentPage
    {
        CatalogPageViewModel viewModel;

        public CatalogListPage()
        {
            InitializeComponent();
            string unhandledErrorMsg = "We apologize but an error has occurred in our application.\n" +
                                       "We are currently working on the problem.\n" +
                                       "Please try again later.";
            try
            {
                // The view model gets this page's Navigation so its commands can push pages.
                BindingContext = viewModel =  new CatalogPageViewModel(Navigation);
            }
            catch (Exception ex)
            {
                // If construction fails, viewModel stays null and OnAppearing does nothing.
                DisplayAlert("ItemsPage", unhandledErrorMsg + "\n" + ex.Message, "OK");
            }
        }

      
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel == null)
                return;
            // Enable/Disable the Add Member ToolBarItem depending no what we are doing with the members here...Signup or or some other activity
            AddMemberToolbarItem.IsEnabled = viewModel.AddMemberToolbarIsEnabled;
            // An active search takes precedence: its filter is re-run on every appearance so the
            // match count reflects any change made while away.
            if (viewModel.IsSearching)
            {
                // Awaited so the match count read below is taken after the filtered load
                // completes.
                await viewModel.ExecuteLoadFilteredItemsCommand(viewModel.FilteredFirstName, viewModel.FilteredLastName);
                Matches.Text = viewModel.SearchMatchesCountStr;
                // Enable/Disable the Add Member ToolBarItem depending no what we are doing with the members here...Signup or or some other activity
                AddMemberToolbarItem.IsEnabled = viewModel.AddMemberToolbarIsEnabled;

            }
            else
            {


                // An empty list is loaded on first appearance; a filled list is kept as is unless
                // a reload was requested.
                if (viewModel.Items.Count == 0)
                {
                    viewModel.LoadItemsCommand.Execute(null);
                    // Enable the Add Member ToolBarItem
                    AddMemberToolbarItem.IsEnabled = true;
                }
                else
                {
                    // A reload was requested if a user was added to the catalog
                    // We do this here rather than execute it from the add page since we do not have the view model available in the add page
                    if (viewModel.RequestMemberReload)
                    {
                        // Cleared before the reload so the next appearance won't reload again
                        // unless another add sets it.
                        viewModel.RequestMemberReload = false;
                        viewModel.LoadItemsCommand.Execute(null);
                        // Enable the Add Member ToolBarItem
                        AddMemberToolbarItem.IsEnabled = true;
                    }
                }
            }

        }
    }
}
