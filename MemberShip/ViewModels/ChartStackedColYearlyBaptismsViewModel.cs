/*
 * Holds everything a two-series stacked column chart of yearly baptisms binds to: two point lists,
 * a chart title, series labels, an axis title, and the axis range and step, plus a close button.
 * The constructor copies the caller's points into fresh ChartDataModel instances and stores the
 * text settings. After construction the only action is the close command, which pops the modal
 * page through the INavigation passed in.
 */
using Membership.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels
{
    /// <summary>
    /// Preserve(AllMembers = true) keeps the linker from stripping members that are reached only
    /// through data binding, so the view can still find these properties at run time.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ChartStackedColYearlyBaptismsViewModel : BaseViewModel
    {
        private INavigation navigation;
        /// <summary>
        /// CloseButtonClicked pops a modal page through this value, so it must be the INavigation
        /// of the stack that presented the chart modally.
        /// </summary>
        public INavigation Navigation { get => navigation; set => navigation = value; }

        private string closeChartButtonText;
        public string CloseChartButtonText
        {
            get => closeChartButtonText;
            set { SetProperty(ref closeChartButtonText, value); }
        }


        /// <summary>
        /// Each list is one stacked series, and points at the same position in the two lists stack
        /// in one column. An empty input list gives an empty series.
        /// </summary>
        public List<ChartDataModel> StackedColumnData1 { get; set; }
        public List<ChartDataModel> StackedColumnData2 { get; set; }

        /// <summary>
        /// Both data lists must be non-null, because .Count is read on them at once. The axis
        /// minimum, maximum and interval arrive as strings and are stored unparsed, so the view's
        /// binding must be able to convert them.
        /// </summary>
        public ChartStackedColYearlyBaptismsViewModel(INavigation _navigation, //General
                                                string _myChartTitle,
                                                string _numericalAxisTitleText,
                                                string _series1Label,
                                                string _series2Label,
                                                string _numericalAxisMin,
                                                string _numericalAxisMax,
                                                string _numericalAxisInterval,
                                                List<ChartDataModel> _stackedColumnData1,
                                                List<ChartDataModel> _stackedColumnData2
            )
        {
            navigation = _navigation;

            //General
            Title = "Yearly Baptisms";
            // The backing field is assigned directly, bypassing SetProperty, so no change
            // notification is raised while the object is being built.
            closeChartButtonText = "Close";
            
            //Convert to new object type, or Chart will not display the data
            StackedColumnData1 = new List<ChartDataModel>();
            // The count is taken once before the loop. For example, three input points yield three
            // new ChartDataModel objects with the same names and values, in the same order.
            int pointCount = _stackedColumnData1.Count;
            string _name;
            double _value;
            for (int x = 0; x < pointCount; x++)
            {
                _name = _stackedColumnData1[x].Name;
                _value = _stackedColumnData1[x].Value;
                StackedColumnData1.Add(new ChartDataModel(_name, _value));
            }

            // The second series is copied independently of the first, so the two lists may differ
            // in length.
            StackedColumnData2 = new List<ChartDataModel>();
            pointCount = _stackedColumnData2.Count;
            for (int x = 0; x < pointCount; x++)
            {
                _name = _stackedColumnData2[x].Name;
                _value = _stackedColumnData2[x].Value;
                StackedColumnData2.Add(new ChartDataModel(_name, _value));
            }

            // MyChartTitle is separate from Title, which stays fixed at "Yearly Baptisms" whatever
            // title string is passed in.
            myChartTitle = _myChartTitle;
            series1Label = _series1Label;
            series2Label = _series2Label;
            numericalAxisTitleText = _numericalAxisTitleText;
            numericalAxisInterval = _numericalAxisInterval;
            numericalAxisMin = _numericalAxisMin;
            numericalAxisMax = _numericalAxisMax;


        }
        #region Commands
        Command closeChartCommand;
        public Command CloseChartCommand
        {
            // The command is created lazily on first read and then reused, so every binding shares
            // one instance.
            get => closeChartCommand ?? (closeChartCommand = new Command(CloseButtonClicked));
        }
        async void CloseButtonClicked(object obj)
        {
            // This throws if Navigation is null or if the modal stack is empty.
            await Navigation.PopModalAsync();
        }

        #endregion


        #region ChartProperties
        string myChartTitle;
        public string MyChartTitle
        {
            get => myChartTitle;
            set { SetProperty(ref myChartTitle, value); }
        }

        string series1Label;
        public string Series1Label
        {
            get => series1Label;
            set { SetProperty(ref series1Label, value); }
        }
        string series2Label;
        public string Series2Label
        {
            get => series2Label;
            set { SetProperty(ref series2Label, value); }
        }

        string numericalAxisTitleText;
        public string NumericalAxisTitleText
        {
            get => numericalAxisTitleText;
            set { SetProperty(ref numericalAxisTitleText, value); }
        }
        string numericalAxisInterval;
        /// <summary>
        /// The interval is a string like the axis minimum and maximum, for example "5" for a tick
        /// every five units.
        /// </summary>
        public string NumericalAxisInterval
        {
            get => numericalAxisInterval;
            set { SetProperty(ref numericalAxisInterval, value); }
        }
        string numericalAxisMax;
        public string NumericalAxisMax
        {
            get => numericalAxisMax;
            set { SetProperty(ref numericalAxisMax, value); }
        }
        string numericalAxisMin;
        public string NumericalAxisMin
        {
            get => numericalAxisMin;
            set { SetProperty(ref numericalAxisMin, value); }
        }
        #endregion
    }
}
