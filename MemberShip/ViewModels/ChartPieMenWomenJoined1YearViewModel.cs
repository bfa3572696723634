/*
 * Supplies a pie chart page with a title and exactly two slices copied from the first two entries
 * of the caller's list. A close command pops the modal page through the stored navigation.
 */
using Membership.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ChartPieMenWomenJoined1YearViewModel : BaseViewModel
    {
        #region constructor
        /// <summary>
        /// _pieSeriesData needs at least two entries: fewer throws ArgumentOutOfRangeException, a
        /// null list throws NullReferenceException, and entries past the second are ignored.
        /// </summary>
        public ChartPieMenWomenJoined1YearViewModel(
            INavigation _navigation,
            string _myChartTitle,
            List<ChartDataModel> _pieSeriesData
            )
        {
            navigation = _navigation;

            Title = "Gender Pie Chart";
            closeChartButtonText = "Close";

            PieSeriesData = new List<ChartDataModel>();
            {
                string key;
                double value;
                for (int i = 0; i < 2; i++)      // only 2 rows are in the source
                {
                    key = _pieSeriesData[i].Name;
                    value = _pieSeriesData[i].Value;
                    // Each slice is a new ChartDataModel built from the entry's Name and Value,
                    // and slice order follows the input: entries A=12, B=8, C=3 give slices A=12
                    // and B=8.
                    PieSeriesData.Add(new ChartDataModel(key, value));
                }
            }

            myChartTitle = _myChartTitle;
        }
        #endregion

        #region properties, commands, behaviors etc.
        public List<ChartDataModel> PieSeriesData { get; set; }

        INavigation navigation;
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

        Command closeChartCommand;
        public Command CloseChartCommand
        {
            // Created once on first read and then reused.
            get => closeChartCommand ?? (closeChartCommand = new Command(CloseButtonClicked));
        }
        /// <summary>
        /// async void, so failures of PopModalAsync are not reported to the command's caller.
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

        #endregion
    }
}
