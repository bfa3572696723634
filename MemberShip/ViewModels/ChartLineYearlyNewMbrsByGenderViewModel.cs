/*
 * Supplies a two-series line chart page with a title, two series labels, string axis limits and
 * two point lists copied from the caller. The full constructor copies each input list into a new
 * list of ChartDataModel objects built from Name and Value, so later changes to the caller's lists
 * do not alter the chart's series. CloseChartCommand pops the modal page through the stored
 * navigation.
 */
using Membership.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels
{
    /// <summary>
    /// Members are preserved through linking because bindings find them by name.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ChartLineYearlyNewMbrsByGenderViewModel : BaseViewModel
    {
        #region constructor
        /// <summary>
        /// Leaves every field at its default: LineData1, LineData2 and navigation are null, so
        /// closing the chart from this state throws.
        /// </summary>
        public ChartLineYearlyNewMbrsByGenderViewModel() { }
        /// <summary>
        /// Axis min, max and interval arrive as strings and are stored unparsed. The two lists may
        /// differ in length, since each is copied on its own.
        /// </summary>
        public ChartLineYearlyNewMbrsByGenderViewModel(
            INavigation _navigation,
            string _myChartTitle,
            string _series1Label,
            string _series2Label,
            string _numericalAxisMin,
            string _numericalAxisMax,
            string _numericalAxisInterval,
            List<ChartDataModel> _lineData1,
            List<ChartDataModel> _lineData2
            )
        {
            navigation = _navigation;

            Title = "Gender Trend";
            closeChartButtonText = "Close";

            myChartTitle = _myChartTitle;
            series1Label = _series1Label;
            series2Label = _series2Label;
            numericalAxisInterval = _numericalAxisInterval;
            numericalAxisMin = _numericalAxisMin;
            numericalAxisMax = _numericalAxisMax;


            // 1st list
            LineData1 = new List<ChartDataModel>();
            {
                // This brace block, like the next one, scopes length, key and value so that both
                // copies can reuse those names. A null _lineData1 throws here, and an empty one
                // yields an empty series.
                var length = _lineData1.Count;
                string key;
                double value;
                for (int i = 0; i < length; i++)
                {
                    key = _lineData1[i].Name;
                    value = _lineData1[i].Value;
                    // One new point per input, in the same order: input Jan=4, Feb=6 gives two new
                    // points, Jan=4 then Feb=6.
                    LineData1.Add(new ChartDataModel(key, value));
                }
            }

            // 2nd list
            LineData2 = new List<ChartDataModel>();
            {
                // Same copy for the second series. It runs after LineData1 is complete, so a null
                // _lineData2 throws with LineData1 already filled.
                var length = _lineData2.Count;
                string key;
                double value;
                for (int i = 0; i < length; i++)
                {
                    key = _lineData2[i].Name;
                    value = _lineData2[i].Value;
                    LineData2.Add(new ChartDataModel(key, value));
                }
            }
        }
        #endregion

        #region properties, commands, behaviors etc.
        INavigation navigation;
        /// <summary>
        /// Unlike the other properties, the setter stores the value without SetProperty.
        /// </summary>
        public INavigation Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
            }
        }


        string closeChartButtonText;
        public string CloseChartButtonText
        {
            get => closeChartButtonText;
            set
            {
                SetProperty(ref closeChartButtonText, value);
            }
        }

        public List<ChartDataModel> LineData1 { get; set; }
        public List<ChartDataModel> LineData2 { get; set; }

        Command closeChartCommand;
        public Command CloseChartCommand
        {
            // Lazily created and cached, so the same instance is returned every time.
            get => closeChartCommand ?? (closeChartCommand = new Command(CloseButtonClicked));
        }
        /// <summary>
        /// async void: the pop is not awaited by the command's caller, and its exceptions are not
        /// returned to it.
        /// </summary>
        private async void CloseButtonClicked(object obj)
        {
            await Navigation.PopModalAsync();
        }

        string myChartTitle;
        public string MyChartTitle
        {
            get => myChartTitle;
            set
            {
                SetProperty(ref myChartTitle, value);
            }
        }

        string series1Label;
        public string Series1Label
        {
            get => series1Label;
            set
            {
                SetProperty(ref series1Label, value);
            }
        }

        string series2Label;
        public string Series2Label
        {
            get => series2Label;
            set
            {
                SetProperty(ref series2Label, value);
            }
        }
        /// <summary>
        /// Nothing here checks that min is below max or that the interval is positive.
        /// </summary>
        string numericalAxisInterval;
        public string NumericalAxisInterval
        {
            get => numericalAxisInterval;
            set
            {
                SetProperty(ref numericalAxisInterval, value);
            }
        }

        string numericalAxisMax;
        public string NumericalAxisMax
        {
            get => numericalAxisMax;
            set
            {
                SetProperty(ref numericalAxisMax, value);
            }
        }

        string numericalAxisMin;
        public string NumericalAxisMin
        {
            get => numericalAxisMin;
            set
            {
                SetProperty(ref numericalAxisMin, value);
            }
        }

        #endregion
    }
}
