using Membership.Models;
using Membership.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YearlyReportPage : ContentPage
    {
        YearlyReportViewModel viewModel;

        public YearlyReportPage()
        {
            InitializeComponent();
            string year = DateTime.Now.Year.ToString();
            string strMessage = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";
            try
            {
                // The view model built in XAML is replaced here, so bindings and the list source
                // point at this instance; if construction throws, viewModel stays null and
                // OnAppearing and the year buttons do nothing.
                BindingContext = viewModel = new YearlyReportViewModel(year);
                ItemsListView.ItemsSource = viewModel.GroupedReportItemList;
            }
            catch (Exception exc)
            {
                // DisplayAlert is not awaited, so the constructor returns before the alert is
                // dismissed.
                DisplayAlert("YearlyReportPage", strMessage + "\n" + exc.Message, "OK");
            }
        }

        /// <summary>
        /// Unlike the parameterless constructor, an exception from the view model propagates to the
        /// caller.
        /// </summary>
        public YearlyReportPage(string yearIdStr)
        {
            InitializeComponent();
            BindingContext = viewModel = new YearlyReportViewModel(yearIdStr);
            ItemsListView.ItemsSource = viewModel.GroupedReportItemList;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as YearlyReportItem;
            // Group headers and items with no member id or report entry do nothing when tapped.
            if (item == null || item.MemberId <= 0 || item.ReportItem == null)
                return;
            var selectedItem = item.ReportItem;

            // Deselection runs only after the push completes; until then the tapped row stays
            // highlighted.
            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(selectedItem)));
            // Manually deselect item
            ItemsListView.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel == null)
                return;
            // surprisingly, the control DOESN'T load the table with the page it receives as an argument, so we need to do this
            // BUT we have to first check whether the items list is empty (otherwise we refresh EVERY time!!!) 
            if (viewModel.Items.Count == 0)
            {
                string year = DateTime.Today.Year.ToString();
                viewModel.LoadItemsCommand.Execute(year);
            }
        }

        private void AvailableYearsPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker targetPicker = (Picker)sender;
            int selectedIdx = targetPicker.SelectedIndex;

            // SelectedIndex is -1 when the picker has no selection, for example after its items
            // are replaced.
            if (selectedIdx != -1)
            {
                string targetYearStr = (string)targetPicker.ItemsSource[selectedIdx];
                viewModel.YearToDisplayStr = targetYearStr;

                // Force property change notification here (bindings in XAML don't work dueto I dunno what...!!!)
                viewModel.LoadItemsCommand.Execute("unusedParam");
            }
        }

        // clicking this button causes certain parts of the header layout to change
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (viewModel == null)
                return;
            var targetBtn = sender as Button;
            // Any button text other than the two known years falls back to the current year.
            string targetYearStr = DateTime.Today.Year.ToString(); // set to default if we don't match it with the if-block below!!!
            if (targetBtn.Text == "2018")
                targetYearStr = "2018";
            if (targetBtn.Text == "2019")
                targetYearStr = "2019";

            viewModel.YearToDisplayStr = targetYearStr;

            // Force property change notification here (bindings in XAML don't work dueto I dunno what...!!!)
            viewModel.LoadItemsCommand.Execute("unusedParam");
        }
    }
}
