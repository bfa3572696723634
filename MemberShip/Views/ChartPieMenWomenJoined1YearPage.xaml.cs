using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Membership.ViewModels;
using Membership.Models;
using Syncfusion.SfChart.XForms;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartPieMenWomenJoined1YearPage : ContentPage
    {
        ChartPieMenWomenJoined1YearViewModel _viewModel;
        private string chartAbbreviation;
        private string sharedChartTitle;
        public ChartPieMenWomenJoined1YearPage(string _myChartTitle, List<ChartDataModel> _pieSeriesData)
        {
            chartAbbreviation = "YearlyNewMbrsByGender";

            InitializeComponent();

            // A separate copy of the title is kept for building the saved file's name.
            sharedChartTitle = string.Copy(_myChartTitle);

            const string errMessage = "We apologize but an error has occurred in our application.\n" +
                                          "We are currently working on the problem.\n" +
                                            "Please try again later.";
		    try
            {
                // The view model gets the page's Navigation so its close command can leave this
                // page.
                BindingContext = _viewModel = new ChartPieMenWomenJoined1YearViewModel(Navigation, _myChartTitle, _pieSeriesData);

                // On desktop platforms the legend wraps so that more colors/names of the pie series labels are displayed
                if (Device.RuntimePlatform == Device.macOS || Device.RuntimePlatform == Device.UWP
                                                      || Device.RuntimePlatform == Device.WPF)
                {
                        // This replaces the Scroll overflow set in the XAML; desktop platforms are
                        // left out of the resize handling below, so this setting stays.
                        Chart.Legend.OverflowMode = ChartLegendOverflowMode.Wrap;
                }
            }
            catch (Exception ex)
            {
                // This alert is not awaited because a constructor cannot await; construction
                // continues while the alert shows.
                DisplayAlert("Pie Chart (MWJoined 1Yr) Page", errMessage + "\n" + ex.Message, "OK");
            }
        }

        // This method is called during page sizing so that the legend assumes a Bottom dock position with scrolling
        // and a Right dock position with wrapping for portrait and landscape screen settings, respectively
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call runs first so the page completes its own layout before the legend
            // settings change.
            base.OnSizeAllocated(width, height);

            // Made into Android & iOS only because the pie chart does not render well in the initial window sizing
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                // Sizing can report zero or negative sizes before layout, so orientation is judged
                // only from positive sizes.
                if (height > 0 && width > 0)
                {
                    // This is a phone held in a portrait orientation
                    if (height > width)
                    {
                        Chart.Legend.OverflowMode = ChartLegendOverflowMode.Scroll;
                        Chart.Legend.DockPosition = LegendPlacement.Bottom;
                    }
                    // This is a phone held in a landscape orientation
                    else
                    {
                        Chart.Legend.DockPosition = LegendPlacement.Right;
                        Chart.Legend.OverflowMode = ChartLegendOverflowMode.Wrap;
                    }
                }
            }
        }
        /// <summary>
        /// Saves the chart as a JPEG whose name holds the title's last four characters and a local
        /// timestamp to the second, so saves in different seconds get different names.
        /// </summary>
        async void SaveChartToolbarItem_Clicked(object sender, EventArgs e)
        {
            string message;

            // Get the current date
            var year = DateTime.Now.Year.ToString();
            var month = DateTime.Now.Month.ToString();
            // Each date and time part is zero-padded to two digits so the stamp always has
            // fourteen digits and sorts by time, e.g. month 3 becomes "03".
            if (month.Length < 2) month = "0" + month;
            var day = DateTime.Now.Day.ToString();
            if (day.Length < 2) day = "0" + day;
            var hour = DateTime.Now.Hour.ToString();
            if (hour.Length < 2) hour = "0" + hour;
            var minute = DateTime.Now.Minute.ToString();
            if (minute.Length < 2) minute = "0" + minute;
            var second = DateTime.Now.Second.ToString();
            if (second.Length < 2) second = "0" + second;

            // Extract the banner from the title
            int ndx = sharedChartTitle.Length - 4;
            // The title must be at least four characters long, because its last four become the
            // banner; this runs outside the try, so a shorter title throws out of the handler.
            string banner = sharedChartTitle.Substring(ndx);

            // For a title ending in "ABCD", saved at 9:05:07 on the 3rd day of month 3, this gives
            // "YearlyNewMbrsByGenderForABCD_" + year + "0303090507.jpg".
            string filename = chartAbbreviation + "For" + banner + "_" + year +
                                                month + day + hour + minute + second + ".jpg";
            String chartFailedTitle = "PieChart Members Joined By Gender Page";
            String chartFailedMsg = "Failed attempting to save the chart.\nPlease check application permissions.";

            // Both background values are captured before whitening so they can be put back
            // after the image is written, or after a failed save.
            var brushBeforeSaveChart = Chart.Background;
            var colorBeforeSaveChart = Chart.AreaBackgroundColor;
            try
            {
                // The saved chart image background needs to appear neatly in print or email 
                // against a white background so we will temporarily modify the 2 different background values
                // of the chart itself while saving.  Next we return them back to their initial setting below.
                Chart.Background = new SolidColorBrush(Color.White);
                Chart.AreaBackgroundColor = Color.White;

                // This short delay is required to temporarily prevent the legend overlaps above the pie chart per
                // https://help.syncfusion.com/cr/xamarin/Syncfusion.SfChart.XForms.ChartExtensions.html#Syncfusion_SfChart_XForms_ChartExtensions_SaveAsImage_Syncfusion_SfChart_XForms_SfChart_System_String_
                await Task.Delay(100).ConfigureAwait(true);
                // The chart is saved only after the await, while the white backgrounds are
                // applied.
                Chart.SaveAsImage(filename);

                // The original brush is restored on every platform once the save succeeds; if the
                // save throws, the catch below restores both backgrounds.
                Chart.Background = brushBeforeSaveChart;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Chart.AreaBackgroundColor = colorBeforeSaveChart;
                }

                // A confirmation is shown only on Android and iOS; other platforms get no message
                // on success.
                if (Device.RuntimePlatform == Device.Android)
                {
                    message = "Chart saved as: " + filename;
                    await DisplayAlert("Chart Saved", message, "OK");
                } 
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Note that Apple currently does not provide any semblance of a device folder tree structure
                    // necessary for this particular scenario
                    message = "Chart saved to Photos.";
                    await DisplayAlert("Chart Saved", message, "OK");
                }
            }
            catch (Exception)
            {
                Chart.Background = brushBeforeSaveChart;
                Chart.AreaBackgroundColor = colorBeforeSaveChart;

                await DisplayAlert(chartFailedTitle, chartFailedMsg, "OK");
            }
        }
    }
}
