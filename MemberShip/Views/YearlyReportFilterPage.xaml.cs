/*
 * Shows a list of years from 2018 through the current year and lets the user pick one. Save then
 * broadcasts the pick under "YearlyReportFiltered" and closes the modal page. The page is its own
 * binding context. OnItemSelected keeps the bound Filteryear property and the private selectedYear
 * string in step, and Save reads that string. Filteryear changes go through SetProperty, so
 * bindings are notified.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Membership.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YearlyReportFilterPage : ContentPage
    {

        FilterYear _filteryear;
        /// <summary>
        /// Holds the last picked year's text, which Save_Clicked sends.
        /// </summary>
        string selectedYear;

        public FilterYear Filteryear
        {
            get { return _filteryear; }
            private set
            {
                SetProperty(ref _filteryear, value);
            }
        }

        public List<FilterYear> Years { get; set; }

        public YearlyReportFilterPage()
        {
            InitializeComponent();

            string message = "We apologize but an error has occurred in our application.\n" +
                                "We are currently working on the problem.\n" +
                                "Please try again later.";
            try
            {
                Years = new List<FilterYear>();
                // Adds one entry per year, so Years[0] is "2018". If the clock were before 2018
                // the list would stay empty, and Years[0] would throw into the catch below.
                for (int i = 2018; i <= DateTime.Today.Year; i++)
                {
                    Years.Add(new FilterYear() { FYear = i.ToString() });
                }
                Filteryear = new FilterYear() { FYear = Years[0].FYear };
                AvailableYearsListView.SelectedItem = new FilterYear() { FYear = "2018" };
                AvailableYearsListView.Focus();

                // Set last so that bindings to Years and Filteryear see the filled list.
                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("YearlyReportFilterPage", message + "\n" + ex.Message, "OK");
            }
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            var chosenYear = new FilterYear() { FYear = selectedYear };

            // Subscribers listening for "YearlyReportFiltered" from this page type receive a
            // FilterYear wrapping selectedYear.
            MessagingCenter.Send(this, "YearlyReportFiltered", chosenYear);
            await Navigation.PopModalAsync();
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var filterYear = args.SelectedItem as FilterYear;

            this.Filteryear = filterYear;
            selectedYear = filterYear.FYear;
        }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal.
        /// Otherwise it stores the value, runs onChanged, then notifies under the calling
        /// property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
                                     [CallerMemberName] string propertyName = "",
                                     Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);

            return true;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies both the base page's listeners and subscribers to this class's PropertyChanged
        /// event.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = "") {

            base.OnPropertyChanged(propertyName);
            var handler = PropertyChanged;

            if (handler == null)
                return;

            handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reselects the first year (2018) each time the page is shown.
            AvailableYearsListView.SelectedItem = Years[0];
        }
    }
}
