/*
 * Sets up a Xamarin.Forms page whose view model is created in the constructor and bound as its
 * context. If that creation throws, an alert shows a fixed apology plus the exception message.
 * Each time the page appears and the view model's item list is still empty, it sets the busy flag
 * and awaits the view model's load.
 */
using Membership.ViewModels;
using Syncfusion.ListView.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ChartSelectionPage : ContentPage
    {
        ChartSelectionPageViewModel _viewModel;        
        public ChartSelectionPage()
        {
            InitializeComponent();
            var message = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";
            try
            {

                BindingContext = _viewModel = new ChartSelectionPageViewModel(Navigation); 
            }
            catch (Exception ex)
            {
                DisplayAlert("Chart Selection Page", message  + "\n" + ex.Message, "OK");
            }

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loading only when empty means returning to the page keeps the already loaded list
            // instead of fetching it again.
            if (_viewModel.Items.Count == 0)
            {
                _viewModel.IsBusy = true;
                await _viewModel.ExecuteLoadItemsCommand();
            }
        }
    }
}
