using System;
using System.Threading.Tasks;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace Membership.Views {
    
    
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChartBarChartMembers2YearsPage : global::Xamarin.Forms.ContentPage {
        private global::Membership.ViewModels.ChartBarChartMembers2YearsViewModel _viewModel;
        private string chartAbbreviation;
        
        public ChartBarChartMembers2YearsPage() {
            chartAbbreviation = "MonthlyMbrsTwoYears";
            this.InitializeComponent();
            try
            {
                var _viewModel_1 = new global::Membership.ViewModels.ChartBarChartMembers2YearsViewModel(Navigation);
                 BindingContext = _viewModel = _viewModel_1;

             }
            catch (Exception e)
            {
                DisplayAlert("Bar Chart (2Yr) Page", "We apologize but an error has occurred in our application.\n" + 
                    "We are currently working on the problem.\n" +
                    "Please try again later.\n" +
                    e.Message, "OK");
           }
        }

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
            System.Collections.Generic.List<Models.BarChartSingleYearOfMembers> _ChartSeriesData1,
            System.Collections.Generic.List<Models.BarChartSingleYearOfMembers> _ChartSeriesData2)
        {
            chartAbbreviation = "MonthlyMbrsTwoYears";
            this.InitializeComponent();
            try
            {
                var _viewModel_1 = new global::Membership.ViewModels.ChartBarChartMembers2YearsViewModel(
                    Navigation, _myChartTitle, _myPrimaryAxisTitle, _mySecondaryAxisTitle,
                    _myDataSerieslabel1, _myDataSerieslabel2,
                    _myXBindingPath, _myYBindingPath,
                    _numericalAxisMin, _numericalAxisMax, _numericalAxisInterval,
                    _ChartSeriesData1, _ChartSeriesData2);
                BindingContext = _viewModel = _viewModel_1;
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
            currentYear = System.DateTime.Now.Year.ToString();
            currentMonth = System.DateTime.Now.Month.ToString();
            if (currentMonth.Length < 2) { currentMonth = "0" + currentMonth; }
            currentDay = System.DateTime.Now.Day.ToString();
            if (currentDay.Length < 2) { currentDay = "0" + currentDay; }
            currentHour = System.DateTime.Now.Hour.ToString();
            if (currentHour.Length < 2) { currentHour = "0" + currentHour; }
            currentMinute = System.DateTime.Now.Minute.ToString();
            if (currentMinute.Length < 2) { currentMinute = "0" + currentMinute; }
            currentSecond = System.DateTime.Now.Second.ToString();
            if (currentSecond.Length < 2) { currentSecond = "0" + currentSecond; }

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

                bg = Chart.Background;
                areaBackgroundColor = Chart.AreaBackgroundColor;
                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;
                var saveChartDelay = Task.Delay(100);
                await saveChartDelay;
                Chart.SaveAsImage(filename);
                Chart.Background = bg;
                if (Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
                {
                    Chart.AreaBackgroundColor = areaBackgroundColor;
                }
                if (Device.RuntimePlatform == global::Xamarin.Forms.Device.Android)
                {
                    string msg = "Chart saved as: " + filename;
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
                if (Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
                {
                    string msg = "Chart saved to Photos.";
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
            }
            catch (Exception)
            {
                await DisplayAlert(chartFailedTitle, chartFailedMsg, "OK");
            }
        }
    }
}
