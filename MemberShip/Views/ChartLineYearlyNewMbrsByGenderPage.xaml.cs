/*
 * A Xamarin.Forms page that shows a two-series line chart, built from a title, two series labels,
 * numeric-axis bounds given as strings and two data lists. The constructor adjusts the axis label
 * format and legend overflow per platform, then wraps all arguments in a view model that becomes
 * the binding context. On Android and iOS, each size change moves the legend according to
 * orientation. The save handler briefly whitens the chart's colors, saves it as a timestamped JPEG
 * and restores the background, then reports success or failure in an alert.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfChart.XForms;

using Membership.Models;
using Membership.ViewModels;

using System.Threading.Tasks;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartLineYearlyNewMbrsByGenderPage : ContentPage
    {
        /// <summary>
        /// Holds the chart title, labels, axis settings and both data series, and is the page's
        /// binding context.
        /// </summary>
        ChartLineYearlyNewMbrsByGenderViewModel _viewModel;

        /// <summary>
        /// Prefix of every saved image's file name; the constructor sets it before any save can
        /// run.
        /// </summary>
        private string chartAbbreviation;

        public ChartLineYearlyNewMbrsByGenderPage(
            string _myChartTitle,
            string _series1Label, 
            string _series2Label,
            string _numericalAxisMin,
            string _numericalAxisMax,
            string _numericalAxisInterval,
            List<ChartDataModel> _lineData1, 
            List<ChartDataModel> _lineData2)
        {
            chartAbbreviation = "YearlyNewMbrsByGender";

            InitializeComponent();

            string errorMsg = "We apologize but an error has occurred in our application.\n" +
                    "We are currently working on the problem.\n" +
                    "Please try again later.";

            // Axis Labels
            if (Device.RuntimePlatform.Equals(Device.UWP) ||
                Device.RuntimePlatform.Equals(Device.WPF))
            {
                // Both formats show whole numbers only; in .NET formatting "0" prints a zero value
                // as 0, while "#" prints it as an empty string.
                secondaryAxisLabelStyle.LabelFormat = "0";
            }
            else
            {
                secondaryAxisLabelStyle.LabelFormat = "#";
            }

            //--------------------------------------------------------------------------
            // Needed so data is not cut off at bottom of chart
            //--------------------------------------------------------------------------
            if (Device.RuntimePlatform.Equals(Device.macOS) ||
                Device.RuntimePlatform.Equals(Device.UWP) ||
                Device.RuntimePlatform.Equals(Device.WPF))
            {
                Chart.Legend.OverflowMode = ChartLegendOverflowMode.Wrap;
            }

            // If the view model cannot be built, the binding context stays unset and the alert
            // appends the exception message to the fixed apology text.
            try
            {
                BindingContext = _viewModel = new ChartLineYearlyNewMbrsByGenderViewModel(
                    Navigation,
                    _myChartTitle,
                    _series1Label,
                    _series2Label,
                    _numericalAxisMin,
                    _numericalAxisMax,
                    _numericalAxisInterval,
                    _lineData1, 
                    _lineData2);
            }
            catch (Exception ex)
            {
                DisplayAlert("Line Yearly New Members By Gender Page",
                     errorMsg + "\n" + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Runs on every layout pass, including after rotation, so the legend follows the current
        /// orientation.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.RuntimePlatform.Equals(Device.Android) ||
                Device.RuntimePlatform.Equals(Device.iOS))
            {
                // Zero sizes can arrive before the first real layout and are skipped, leaving the
                // legend where it was.
                if ((height > 0) && (width > 0))
                {
                    // For example, a 400 by 800 page counts as portrait and docks the legend at
                    // the bottom, while 800 by 400 docks it on the right.
                    if (height > width)
                    {
                        //Portrait
                        Chart.Legend.DockPosition = LegendPlacement.Bottom;
                    }
                    else
                    {
                        //Landscape
                        Chart.Legend.DockPosition = LegendPlacement.Right;
                    }
                }
            }

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
        }
        
        private async void SaveChartToolbarItem_Clicked(object sender, EventArgs e)
        {
            string alertTitle;
            string alertMsg;

            // Each part is padded to two digits, so month 3 becomes "03" and the name is the
            // prefix plus fourteen digits in year-month-day-hour-minute-second order, then ".jpg".
            string year = DateTime.Now.Year.ToString();

            string month = DateTime.Now.Month.ToString();
            if (month.Length < 2) { month = "0" + month; }

            string day = DateTime.Now.Day.ToString();
            if (day.Length < 2) { day = "0" + day; }

            string hour = DateTime.Now.Hour.ToString();
            if (hour.Length < 2) { hour = "0" + hour; }

            string min = DateTime.Now.Minute.ToString();
            if (min.Length < 2) { min = "0" + min; }

            string sec = DateTime.Now.Second.ToString();
            if (sec.Length < 2) { sec = "0" + sec; }

            string filename = chartAbbreviation + year + month + day + hour + min + sec + ".jpg";

            string chartFailedTitle = "LineChart Members By Gender Page";
            string chartFailedMsg = "Failed attempting to save the chart.\nPlease check application permissions.";

            try
            {
                // Take copy of current colors
                Brush background = Chart.Background;
                // Both colors are kept so they can be restored after the white capture.
                Color areaBackgroundColor = Chart.AreaBackgroundColor;

                // Apply white background and save chart
                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;
                // A short pause of 100 ms lets the chart redraw in white before the image is
                // taken.
                await Task.Delay(100);
                Chart.SaveAsImage(filename);

                // Revert back to original colors (Android didn't need this)
                Chart.Background = background;
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    Chart.AreaBackgroundColor = areaBackgroundColor;
                }

                // Only Android and iOS show a success alert; on other platforms the save gives no
                // confirmation.
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    alertTitle = "Chart Saved";
                    alertMsg = "Chart saved as: " + filename;

                    await DisplayAlert(alertTitle, alertMsg, "OK");
                }

                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    alertTitle = "Chart Saved";
                    alertMsg = "Chart saved to Photos.";

                    await DisplayAlert(alertTitle, alertMsg, "OK");
                }
            }
            catch (Exception)
            {
                // Any exception from saving or recoloring lands here, and only the fixed
                // permissions message is shown, not the exception's own text.
                await DisplayAlert(chartFailedTitle, chartFailedMsg, "OK");
            }
        }
    }

}
