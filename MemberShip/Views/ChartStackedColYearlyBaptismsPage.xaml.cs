/*
 * Code-behind for the stacked column chart page. It builds its view model from the chart's titles,
 * axis range and two data series, then binds it.
 */
using System.Collections.Generic;
using Membership.Models;
using Membership.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    /// <summary>Yearly baptisms as stacked columns: the first series below, the second on top.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartStackedColYearlyBaptismsPage : ContentPage
    {
        public ChartStackedColYearlyBaptismsPage(string chartTitle, string numericalAxisTitle, string series1Label,
            string series2Label, string axisMin, string axisMax, string axisInterval,
            List<ChartDataModel> data1, List<ChartDataModel> data2)
        {
            InitializeComponent();
            // The axis minimum, maximum and interval arrive as strings and are passed on
            // unchanged, together with the page's Navigation.
            BindingContext = new ChartStackedColYearlyBaptismsViewModel(Navigation, chartTitle, numericalAxisTitle,
                series1Label, series2Label, axisMin, axisMax, axisInterval, data1, data2);
        }
    }
}
