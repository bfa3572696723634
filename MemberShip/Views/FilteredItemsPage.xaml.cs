/*
 * Shows items matching a first and last name, with a view model built in the constructor that also
 * serves as the binding context. When the page appears it loads items only if none are present,
 * then shows the match count; picking an item opens its detail page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Membership.Models;
using Membership.Views;
using Membership.ViewModels;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilteredItemsPage : ContentPage
    {
        /// <summary>
        /// Stays null when the view model constructor throws; OnAppearing then loads nothing.
        /// </summary>
        FilteredItemsViewModel viewModel;

        public FilteredItemsPage(string fName, string lName)
        {
            InitializeComponent();

            var message = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";

            try
            {
            BindingContext = viewModel = new FilteredItemsViewModel(fName, lName);
            }
            catch (Exception ex)
            {
                // The alert shows the fixed message followed by the exception text on a new line.
                DisplayAlert("FilteredItemsPage", message + "\n" + ex.Message, "OK");
            }
        }
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Item;
            // Clearing the selection below raises this handler again with a null selection, which
            // returns here.
            if (item == null)
                return;

            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel == null)
                return;

            // An empty list is the only trigger for loading, so coming back from a detail page
            // keeps the current results.
            if (viewModel.Items.Count == 0)
            {
                await viewModel.ExecuteLoadItemsCommand(viewModel.FNameSearch, viewModel.LNameSearch);
            }
            // Set after the load finishes, so the text reflects the loaded items.
            Matches.Text = viewModel.MatchesCountStr;
        }
    }
}
