/*
 * A page that shows a yearly report and lets the user pick the year from a picker, handing the
 * chosen year to its view model and asking it to reload. Leaving the page arms a reset flag, so
 * the next appearance jumps back to the last listed year and the current calendar year. The view
 * model can veto that reset once through its override flag.
 */
using System;
using Membership.ViewModels;
using Xamarin.Forms;
using Membership.Models;

namespace Membership.Views
{
    public partial class GroupedYearlyReportPage : ContentPage
    {
        private GroupedYearlyReportViewModel1 _viewModel;
        /// <summary>
        /// Set in OnDisappearing and read in OnAppearing, so a reset happens only after the page
        /// has been left once.
        /// </summary>
        private bool _shouldResetReportYear;
        public GroupedYearlyReportPage()
        {
            InitializeComponent();

            _shouldResetReportYear = false;
             BindingContext = _viewModel = new GroupedYearlyReportViewModel1(Navigation);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_shouldResetReportYear)
            {
                _shouldResetReportYear = true;

                // The last listed year is picked; with an empty list the index is -1 and the
                // selection is left alone.
                var selectedIndex = AvailableYearsPicker.ItemsSource.Count - 1;
                if (selectedIndex >= 0)
                {
                    AvailableYearsPicker.SelectedIndex = selectedIndex;
                }

                var selectedYear = DateTime.Today.Year.ToString();
                _viewModel.YearToDisplayStr = selectedYear;
            }

            // Runs on every appearance, after any year reset, so the view model loads with the
            // year just set.
            _viewModel.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!_viewModel.OverrideShouldResetReportYear)
            {
                _shouldResetReportYear = true;
            } else
            {
                // The override is consumed here, so it suppresses only one reset.
                _viewModel.OverrideShouldResetReportYear = false;
                _shouldResetReportYear = false;
            }
            
        }

        private async void AvailableYearsPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // The picker reports -1 when nothing is selected, and the report is then not reloaded.
            if (selectedIndex != -1)
            {
                var selectedYear = (string)picker.ItemsSource[selectedIndex];
                _viewModel.YearToDisplayStr = selectedYear;
                _viewModel.OnAppearing();
            }
        }
    }
}
