/*
 * Displays a bar chart of monthly membership across three years and lets the user save it as a
 * JPEG image. Each constructor loads the XAML, then creates the view model and makes it the
 * binding context. The second constructor passes titles, axis settings, series labels, binding
 * paths and three data lists straight to the view model. If the view model throws, an alert is
 * shown and no binding context is set. The save handler builds a timestamped file name, whitens
 * the chart's backgrounds for the capture, restores them and reports the outcome per platform.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Membership.ViewModels;
using Membership.Models;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartBarChartMembers3YearsPage : ContentPage
    {
        /// <summary>
        /// Set together with BindingContext, so it stays null when view model construction throws.
        /// </summary>
        private ChartBarChartMembers3YearsViewModel _viewModel;
        /// <summary>
        /// Prefix for saved image file names; both constructors give it the same value.
        /// </summary>
        private string chartAbbreviation;

        public ChartBarChartMembers3YearsPage()
        {
            chartAbbreviation = "MonthlyMbrsThreeYears";
            string buildErrMsg = "We apologize but an error has occurred in our application.\n" +
                                 "We are currently working on the problem.\nPlease try again later.";

            // Loads the XAML first, which creates the Chart element used by the save handler,
            // before the view model is bound.
            InitializeComponent();
            try
            {
                // The view model gets the page's Navigation, so it can push or pop pages for this
                // page.
                BindingContext = _viewModel = new ChartBarChartMembers3YearsViewModel(Navigation);
            }
            catch (Exception ex)
            {
                // The alert joins the fixed apology text with the exception's message on a new
                // line.
                DisplayAlert("Bar Chart (3Yr) Page", buildErrMsg + "\n" + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Every argument is forwarded to the view model in the same order; the axis minimum,
        /// maximum and interval arrive as strings.
        /// </summary>
        public ChartBarChartMembers3YearsPage(
            string _myChartTitle,
            string _myPrimaryAxisTitle,
            string _mySecondaryAxisTitle,
            string _myDataSerieslabel1,
            string _myDataSerieslabel2,
            string _myDataSerieslabel3,
            string _myXBindingPath,
            string _myYBindingPath,
            string _numericalAxisMin,
            string _numericalAxisMax,
            string _numericalAxisInterval,
            List<BarChartSingleYearOfMembers> _ChartSeriesData1,
            List<BarChartSingleYearOfMembers> _ChartSeriesData2,
            List<BarChartSingleYearOfMembers> _ChartSeriesData3
            )
        {
            chartAbbreviation = "MonthlyMbrsThreeYears";
            string buildErrMsg = "We apologize but an error has occurred in our application.\n" +
                                 "We are currently working on the problem.\nPlease try again later.";
            InitializeComponent();
            try
            {
                BindingContext = _viewModel = new ChartBarChartMembers3YearsViewModel(
                    Navigation, _myChartTitle,
                    _myPrimaryAxisTitle,
                    _mySecondaryAxisTitle,
                    _myDataSerieslabel1,
                    _myDataSerieslabel2,
                    _myDataSerieslabel3,
                    _myXBindingPath,
                    _myYBindingPath,
                    _numericalAxisMin,
                    _numericalAxisMax,
                    _numericalAxisInterval,
                    _ChartSeriesData1,
                    _ChartSeriesData2,
                    _ChartSeriesData3);
            }
            catch (Exception ex)
            {
                DisplayAlert("Bar Chart (3Yr) Page", buildErrMsg + "\n" + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Because this is an async void event handler, all failures in the save are caught here
        /// rather than by a caller.
        /// </summary>
        private async void SaveChartToolbarItem_Clicked(object sender, EventArgs e)
        {
            string msg;

            // This prepares the filename for the chart as it will be saved to the Phone's photo gallery.
            // But it is necessary to prepend the chart's abbreviation as well as the date and time:
            string year = DateTime.Now.Year.ToString();
            string month = DateTime.Now.Month.ToString();

            // Since single numbers, such as 01 through 09,
            // cannot be sorted alphabetically, we need to prepend a 0 to
            // single value months, days, hours, minutes, and seconds.
            if (month.Length < 2)
            {
                // For example, month 3 becomes "03", so names sort in time order; day, hour,
                // minute and second get the same padding.
                month = "0" + month;
            }
            string day = DateTime.Now.Day.ToString();
            if (day.Length < 2)
            {
                day = "0" + day;
            }
            string hour = DateTime.Now.Hour.ToString();
            if (hour.Length < 2)
            {
                hour = "0" + hour;
            }
            string min = DateTime.Now.Minute.ToString();
            if (min.Length < 2)
            {
                min = "0" + min;
            }
            string sec = DateTime.Now.Second.ToString();
            if (sec.Length < 2)
            {
                sec = "0" + sec;
            }

            // For example, month 3, day 5, hour 9, minute 7 and second 2 put "0305090702" after
            // the four-digit year, before ".jpg".
            string filename = chartAbbreviation + year + month + day + hour + min + sec + ".jpg";
            // Used only as the title of the failure alert.
            string chartFailedTitle = "Bar Chart Two Year Page";
            string chartFailedMsg = "Failed attempting to save the chart.\nPlease check application permissions.";

            // The current background values are stored here so they can be put back after the
            // image is saved, or after a failed save.
            Brush prevBackground = Chart.Background;
            Color prevAreaBackgroundColor = Chart.AreaBackgroundColor;
            try
            {
                // Both backgrounds are set to white for the capture, and the 100 ms pause lets the
                // chart redraw before it is saved.
                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;
                await Task.Delay(100);

                Chart.SaveAsImage(filename);

                // Background is restored on every platform, but AreaBackgroundColor only on iOS,
                // so on Android the plot area stays white after a successful save.
                Chart.Background = prevBackground;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Chart.AreaBackgroundColor = prevAreaBackgroundColor;
                }

                // Android's message shows the file name and iOS points to Photos; other platforms
                // get no confirmation.
                if (Device.RuntimePlatform == Device.Android)
                {
                    msg = "Chart saved as: " + filename;
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    msg = "Chart saved to Photos.";
                    await DisplayAlert("Chart Saved", msg, "OK");
                }
            }
            catch (Exception)
            {
                // Any exception, including one from the confirmation alerts, restores both saved
                // backgrounds before the failure alert.
                Chart.Background = prevBackground;
                Chart.AreaBackgroundColor = prevAreaBackgroundColor;
                await DisplayAlert(chartFailedTitle, chartFailedMsg, "OK");
            }
        }
    }
}
