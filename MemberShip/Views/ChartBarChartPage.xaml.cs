/*
 * Shows a Syncfusion bar chart of membership data bound to a ChartBarChartViewModel, and saves
 * that chart as a JPEG when the Save toolbar item is tapped. Each constructor runs
 * InitializeComponent, then builds the view model and sets it as the binding context. If building
 * the view model throws, an alert is shown instead of letting the exception escape. The save
 * handler briefly turns the chart white, captures it under a timestamped name starting with
 * chartAbbreviation, restores the colours and reports the result per platform.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Membership.ViewModels;
using Membership.Models;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ChartBarChartPage : ContentPage
    {
        /// <summary>
        /// Holds the same object as BindingContext; it stays null if the view model constructor
        /// throws.
        /// </summary>
        ChartBarChartViewModel _viewModel;
        /// <summary>
        /// Used as the prefix of saved image file names; both constructors set the same value.
        /// </summary>
        string chartAbbreviation;

        /// <summary>
        /// Passes Navigation and null to the view model, so no chart settings or data are supplied
        /// here.
        /// </summary>
        public ChartBarChartPage()
        {
            chartAbbreviation = "MonthlyMbrsCurrentYear";
            InitializeComponent();
            string alertMessage = "We apologize but an error has occurred in our application.\n";
            alertMessage += "We are currently working on the problem.\n";
            alertMessage += "Please try again later.";
            try
            {
                // The chained assignment sets both the field and the binding context; if the
                // constructor throws, neither is assigned.
                BindingContext = _viewModel = new ChartBarChartViewModel(Navigation, null);
            }
            catch (Exception ex)
            {
                DisplayAlert("Bar Chart Page", alertMessage + "\n" + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Passes the titles, binding paths, axis range strings and series data to the view model
        /// unchanged.
        /// </summary>
        public ChartBarChartPage(string _myChartTitle, string _myPrimaryAxisTitle, string _mySecondaryAxisTitle, string _myDataSerieslabel, string _myXBindingPath, string _myYBindingPath, string _numericalAxisMin, string _numericalAxisMax, string _numericalAxisInterval, List<BarChartSingleYearOfMembers> _myChartSeriesData)
        {
            chartAbbreviation = "MonthlyMbrsCurrentYear";
            InitializeComponent();
            string alertMessage = "We apologize but an error has occurred in our application.\n";
            alertMessage += "We are currently working on the problem.\n";
            alertMessage += "Please try again later.";
            try
            {
                BindingContext = _viewModel = new ChartBarChartViewModel(Navigation, _myChartTitle, _myPrimaryAxisTitle, _mySecondaryAxisTitle, _myDataSerieslabel, _myXBindingPath, _myYBindingPath, _numericalAxisMin, _numericalAxisMax, _numericalAxisInterval, _myChartSeriesData);
            }
            catch (Exception ex)
            {
                DisplayAlert("Bar Chart Page", alertMessage + "\n" + ex.Message, "OK");
            }
        }

        // Save the chart as an image if/when the Save Chart button is tapped
        async void SaveChartToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Get the date/time and build it into a string
            string myCurrentYear = DateTime.Now.Year.ToString();
            string myCurrentMonth = DateTime.Now.Month.ToString();
            
            // Make sure that the month is two digits
            if (myCurrentMonth.Length < 2)
            {
                // Zero padding keeps each time part a fixed width, so month 3 becomes "03" and
                // file names sort by time.
                myCurrentMonth = "0" + myCurrentMonth;
            }

            string myCurrentDay = DateTime.Now.Day.ToString();
            // Make sure that the day is two digits
            if (myCurrentDay.Length < 2)
            {
                myCurrentDay = "0" + myCurrentDay;
            }

            string myCurrentHour = DateTime.Now.Hour.ToString();
            // Make sure that the hour is two digits
            if (myCurrentHour.Length < 2)
            {
                myCurrentHour = "0" + myCurrentHour;
            }

            string myCurrentMinute = DateTime.Now.Minute.ToString();
            // Make sure that the minute is two digits
            if (myCurrentMinute.Length < 2)
            {
                myCurrentMinute = "0" + myCurrentMinute;
            }

            string myCurrentSecond = DateTime.Now.Second.ToString();
            // Make sure that the second is two digits
            if (myCurrentSecond.Length < 2)
            {
                myCurrentSecond = "0" + myCurrentSecond;
            }

            // For example, month 3, day 7 and time 9:05:02 give the prefix, then the year, then
            // "0307090502.jpg".
            string myFileName = chartAbbreviation + myCurrentYear + myCurrentMonth + myCurrentDay + myCurrentHour + myCurrentMinute + myCurrentSecond + ".jpg";
            string myChartFailedTitle = "Bar Chart Page";
            string myChartFailedMsg = "Failed attempting to save the chart.\n" + 
                                      "Please check application permissions.";
            try
            {
                // The original colours are kept so they can be put back after the capture.
                var oldbackground = Chart.Background;
                var oldAreaBackgroundColor = Chart.AreaBackgroundColor;

                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;

                // Yields for 100 ms so the white colours can be applied before the image is taken.
                await Task.Delay(100);
                // Save the chart as jpeg image file for iOS and Android
                Chart.SaveAsImage(myFileName);

                // Remove the white background
                Chart.Background = oldbackground;
                // The area colour is restored only on iOS; on other platforms it stays white after
                // a save.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Chart.AreaBackgroundColor = oldAreaBackgroundColor;
                }

                // Android shows the file name and iOS mentions Photos; any other platform gets no
                // success message.
                if (Device.RuntimePlatform == Device.Android)
                {
                    string myAlertSuccessMsgAndroid = "Chart saved as: " + myFileName;

                    await DisplayAlert("Chart Saved", myAlertSuccessMsgAndroid, "OK");
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    string myAlertSuccessMsgIOS = "Chart saved to Photos.";

                    await DisplayAlert("Chart Saved", myAlertSuccessMsgIOS, "OK");
                }
            }
            catch (Exception)
            {
                // Any exception gets this same permissions message, and on this path the white
                // colours are not restored.
                await DisplayAlert(myChartFailedTitle, myChartFailedMsg, "OK");
            }
        }
    }
}
