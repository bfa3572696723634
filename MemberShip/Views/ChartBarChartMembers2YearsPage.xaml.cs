using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Membership.Models;
using Membership.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Membership.Views {
    
    
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartBarChartMembers2YearsPage : ContentPage {
        private ChartBarChartMembers2YearsViewModel _viewModel;
        private string chartAbbreviation;
        
        /// <summary>
        /// The chart abbreviation is set before InitializeComponent so it is ready for file names.
        /// If the view model throws, the page still opens, without a BindingContext, and shows the
        /// alert.
        /// </summary>
        public ChartBarChartMembers2YearsPage() {
            chartAbbreviation = "MonthlyMbrsTwoYears";
            InitializeComponent();
            try
            {
                BindingContext = _viewModel = new ChartBarChartMembers2YearsViewModel(Navigation);

             }
            catch (Exception e)
            {
                // The alert is not awaited, because a constructor cannot await.
                DisplayAlert("Bar Chart (2Yr) Page", "We apologize but an error has occurred in our application.\n" + 
                    "We are currently working on the problem.\n" +
                    "Please try again later.\n" +
                    e.Message, "OK");
           }
        }

        /// <summary>
        /// Titles, labels, binding paths and axis bounds are all strings. The two member lists are
        /// handed on to the view model as the two bar series.
        /// </summary>
        public ChartBarChartMembers2YearsPage(string _myChartTitle,
            string _myPrimaryAxisTitle,
            string _mySecondaryAxisTitle,
            string _myDataSerieslabel1,
            string _myDataSerieslabel2,
            string _myXBindingPath,
            string _myYBindingPath,
            string _numericalAxisMin,
            string _numericalAxisMax,
            string _numericalAxisInterval,
            // need to receive the two sets of data from the calling form to plot.
            List<BarChartSingleYearOfMembers> _ChartSeriesData1,
            List<BarChartSingleYearOfMembers> _ChartSeriesData2)
        {
            chartAbbreviation = "MonthlyMbrsTwoYears";
            InitializeComponent();
            try
            {
                BindingContext = _viewModel = new ChartBarChartMembers2YearsViewModel(
                    Navigation, _myChartTitle, _myPrimaryAxisTitle, _mySecondaryAxisTitle,
                    _myDataSerieslabel1, _myDataSerieslabel2,
                    _myXBindingPath, _myYBindingPath,
                    _numericalAxisMin, _numericalAxisMax, _numericalAxisInterval,
                    _ChartSeriesData1, _ChartSeriesData2);
            }
            catch (Exception e)
            {
                DisplayAlert("Bar Chart (2Yr) Page", "We apologize but an error has occurred in our application.\n" +
                    "We are currently working on the problem.\n" +
                    "Please try again later.\n" +
                    e.Message, "OK");
            }
        }

        /* 
         * Saves the image of the chart to the phone.
         */
        private async void SaveChartToolbarItem_Clicked(object sender, EventArgs e)
        {
            string currentYear, currentMonth;
            string currentDay, currentHour, currentMinute, currentSecond;
            currentYear = DateTime.Now.Year.ToString();
            currentMonth = DateTime.Now.Month.ToString();
            // Each date and time part is zero-padded, so month 3 becomes "03" and the stamp is
            // always 14 digits.
            if (currentMonth.Length < 2) { currentMonth = "0" + currentMonth; }
            currentDay = DateTime.Now.Day.ToString();
            if (currentDay.Length < 2) { currentDay = "0" + currentDay; }
            currentHour = DateTime.Now.Hour.ToString();
            if (currentHour.Length < 2) { currentHour = "0" + currentHour; }
            currentMinute = DateTime.Now.Minute.ToString();
            if (currentMinute.Length < 2) { currentMinute = "0" + currentMinute; }
            currentSecond = DateTime.Now.Second.ToString();
            if (currentSecond.Length < 2) { currentSecond = "0" + currentSecond; }

            // The name is the chart abbreviation, then yyyyMMddHHmmss, then ".jpg", so saves made
            // in different seconds get different names.
            string filename = chartAbbreviation + 
                currentYear + 
                currentMonth + 
                currentDay + 
                currentHour + 
                currentMinute + 
                currentSecond + 
                ".jpg";
            string chartFailedTitle = "Bar Chart Two Year Page";
            string chartFailedMsg = "Failed attempting to save the chart.\nPlease check application permissions.";

            // For this to work need to set background of Chart to white.
            Brush bg;
            Color areaBackgroundColor;
            try
            {

                // The current colours are kept so they can be put back once the image is taken.
                bg = Chart.Background;
                areaBackgroundColor = Chart.AreaBackgroundColor;
                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;
                // The pause gives the chart time to redraw in white before it is captured.
                await Task.Delay(100);
                Chart.SaveAsImage(filename);
                Chart.Background = bg;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Chart.AreaBackgroundColor = areaBackgroundColor;
                }
                // Android reports the file name. iOS reports that the chart went to Photos.
                if (Device.RuntimePlatform == Device.Android)
                {
                    string msg = "Chart saved as: " + filename;
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    string msg = "Chart saved to Photos.";
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
            }
            catch (Exception)
            {
                // Any exception during saving is reported with the same permissions message.
                await DisplayAlert(chartFailedTitle, chartFailedMsg, "OK");
            }
        }
    }
}
