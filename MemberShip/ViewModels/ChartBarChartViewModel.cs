/*
 * Holds the data and captions for a modal bar chart page. It is built either from a fixed
 * four-person height sample with matching axis titles and binding paths, or from a caller-supplied
 * list of monthly member counts, which is copied into a fresh list, together with caller-supplied
 * titles, binding paths and axis limits. Properties expose these values to bindings.
 * CloseChartCommand pops the modal page through the stored INavigation, so that navigation must be
 * the one that pushed this page modally.
 */
using Membership.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace Membership.ViewModels
{
    /// <summary>
    /// Keeps every member through linking, since bindings reach these properties by name at run
    /// time rather than through direct code references.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ChartBarChartViewModel : BaseViewModel
    {
        #region constructor

        /// <summary>
        /// Set by both constructors and read by CloseButtonClicked; if it is null, running the
        /// close command throws a NullReferenceException.
        /// </summary>
        INavigation navigation;

        /// <summary>
        /// Sample-data constructor: it fills MyChartSeriesData but leaves MyBarChartSeriesData and
        /// the three axis settings null, and CSPVM stays null unless a caller passes cspVM.
        /// </summary>
        public ChartBarChartViewModel(INavigation _navigation, ChartSelectionPageViewModel cspVM = null)
        {
            MyChartSeriesData = new List<Person>
            {
                new Person {Name ="David", Height=180},
                new Person {Name ="Michael", Height=170 },
                new Person {Name = "Steve", Height = 160},
                new Person {Name = "Joel", Height = 182}
            };

            navigation = _navigation;
            CSPVM = cspVM;

            Title = "New Members: Current Year";
            // Fields are written directly instead of through the properties, so no SetProperty
            // call runs during construction.
            closeChartButtonText = "Close";

            myChartTitle = "My Bar Chart";
            myPrimaryAxisTitle = "Name";
            mySecondaryAxisTitle = "Height (in cm)";
            myDataSerieslabel = "Heights";

            // These paths equal Person's property names, so a series bound to MyChartSeriesData
            // can read Name for X and Height for Y.
            myXBindingPath = "Name";
            myYBindingPath = "Height";
        }

        /// <summary>
        /// Caller-data constructor: every caption, binding path and axis setting arrives as a
        /// string and is stored unparsed, while MyChartSeriesData and CSPVM stay null.
        /// </summary>
        public ChartBarChartViewModel(
            INavigation _navigation,
            string _myChartTitle,
            string _myPrimaryAxisTitle,
            string _mySecondaryAxisTitle,
            string _myDataSerieslabel,
            string _myXBindingPath,
            string _myYBindingPath,
            string _numericalAxisMin,
            string _numericalAxisMax,
            string _numericalAxisInterval,
            List<BarChartSingleYearOfMembers> _myChartSeriesData
            )
        {
            navigation = _navigation;
            Title = "New Members: Current Year";
            closeChartButtonText = "Close";

            // The braces below only scope the loop variables. A null _myChartSeriesData throws at
            // Count, and an empty one gives an empty series.
            MyBarChartSeriesData = new List<BarChartSingleYearOfMembers>();
            {
                var length = _myChartSeriesData.Count;
                string month;
                double numOfMembers;
                for (int i = 0; i < length; i++)
                {
                    month = _myChartSeriesData[i].MonthName;
                    numOfMembers = _myChartSeriesData[i].MonthlyNumberOfMembers;
                    // Each entry is a new object holding only the month name and count, so later
                    // edits to the caller's items do not reach the chart. Three input months give
                    // three entries in the same order.
                    MyBarChartSeriesData.Add(new BarChartSingleYearOfMembers
                    {
                        MonthName = month,
                        MonthlyNumberOfMembers = numOfMembers
                    });
                }
            }

            myChartTitle = _myChartTitle;
            myPrimaryAxisTitle = _myPrimaryAxisTitle;
            mySecondaryAxisTitle = _mySecondaryAxisTitle;
            myDataSerieslabel = _myDataSerieslabel;
            myXBindingPath = _myXBindingPath;
            myYBindingPath = _myYBindingPath;
            numericalAxisInterval = _numericalAxisInterval;
            numericalAxisMin = _numericalAxisMin;
            numericalAxisMax = _numericalAxisMax;
        }
        #endregion

        #region properties, commands, behaviors etc.
        /// <summary>
        /// Unlike the other properties, this setter stores the value without going through
        /// SetProperty.
        /// </summary>
        public INavigation Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
            }
        }

        public ChartSelectionPageViewModel CSPVM { get; set; }  // this is the calling ViewModel if this page is invoked from the CSPVM.

        string closeChartButtonText;
        public string CloseChartButtonText
        {
            get => closeChartButtonText;
            set
            {
                SetProperty(ref closeChartButtonText, value);
            }
        }

        // I have two data sources used for development purpose.
        public List<Person> MyChartSeriesData { get; set; }   // used originally to test my bar chart using Name and Height as the two data source fields/properties. 
        public List<BarChartSingleYearOfMembers> MyBarChartSeriesData { get; set; }    // a standalone class


        Command closeChartCommand;
        public Command CloseChartCommand
        {
            // Created on first read and cached, so every binding gets the same Command instance.
            get => closeChartCommand ?? (closeChartCommand = new Command(CloseButtonClicked));
        }
        /// <summary>
        /// Pops the topmost modal page. Because the method is async void, an exception from
        /// PopModalAsync is not handed back to whatever invoked the command.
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

        string myPrimaryAxisTitle;
        public string MyPrimaryAxisTitle
        {
            get => myPrimaryAxisTitle;
            set
            {
                SetProperty(ref myPrimaryAxisTitle, value);
            }
        }

        string mySecondaryAxisTitle;
        public string MySecondaryAxisTitle
        {
            get => mySecondaryAxisTitle;
            set
            {
                SetProperty(ref mySecondaryAxisTitle, value);
            }
        }

        string myDataSerieslabel;
        public string MyDataSerieslabel
        {
            get => myDataSerieslabel;
            set
            {
                SetProperty(ref myDataSerieslabel, value);
            }
        }

        string myXBindingPath;
        public string MyXBindingPath
        {
            get => myXBindingPath;
            set
            {
                SetProperty(ref myXBindingPath, value);
            }
        }

        string myYBindingPath;
        public string MyYBindingPath
        {
            get => myYBindingPath;
            set
            {
                SetProperty(ref myYBindingPath, value);
            }
        }

        /// <summary>
        /// The axis limits are kept as strings with no parsing or range check here, so nothing
        /// stops min from exceeding max.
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
