/*
 * Holds the data and labels for a modal bar chart with three series of monthly new-member counts.
 * The long constructor copies each of the three input lists point by point into new lists and
 * stores the chart title, axis titles, one label per series, the X and Y binding path names and
 * the numerical axis settings as strings for the view to bind. The short constructor sets only the
 * page title and close-button text. CloseChartCommand pops the modal page.
 */
using System;
using System.Collections.Generic;
using Syncfusion.SfChart.XForms;


using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Membership.Models;
using System.Runtime;

namespace Membership.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ChartBarChartMembers3YearsViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation stack used by the close command to pop this modal chart page.
        /// </summary>
        INavigation navigation;
        string closeChartButtonText;
        
        //these are the bar chart series, one year list, and the second for comparison in certain cases
        public List<BarChartSingleYearOfMembers> FirstBarChartSeriesData { get; set; }
        public List<BarChartSingleYearOfMembers> SecondBarChartSeriesData { get; set; }
        /// <summary>
        /// Third series, filled only by the long constructor alongside the first two.
        /// </summary>
        public List<BarChartSingleYearOfMembers> ThirdBarChartSeriesData { get; set; }
        
        //the close chart command for the button
        Command closeChartCommand;
        
        public INavigation Navigation { get { return navigation; } set { navigation = value; } }
        public string CloseChartButtonText { get { return closeChartButtonText; } set { SetProperty(ref closeChartButtonText, value); } }

        /// <summary>
        /// Sets only the title and close text; all three series lists and all chart labels stay
        /// null.
        /// </summary>
        public ChartBarChartMembers3YearsViewModel(INavigation _navigation)
        {
            navigation = _navigation;
            Title = "New Members: 3 Years";


            this.closeChartButtonText = "Close";

            
        }
    
        /// <summary>
        /// All three series lists must be non-null because Count is read on each. Every point is
        /// rebuilt as a new BarChartSingleYearOfMembers holding just MonthName and
        /// MonthlyNumberOfMembers. Example: three 12-month lists give three series of 12 bars each.
        /// </summary>
        public ChartBarChartMembers3YearsViewModel(INavigation _navigation, string _myChartTitle,
            string _myPrimaryAxisTitle, string _mySecondaryAxisTitle,
            string _myDataSerieslabel1, string _myDataSerieslabel2, string _myDataSerieslabel3,
            string _myXBindingPath, string _myYBindingPath, string _numericalAxisMin, string _numericalAxisMax, string _numericalAxisInterval,
            List<BarChartSingleYearOfMembers> _myChartSeriesData1, List<BarChartSingleYearOfMembers> _myChartSeriesData2, List<BarChartSingleYearOfMembers> _myChartSeriesData3)
        {
            navigation = _navigation;
            Title = "New Members: 3 Years";


            this.closeChartButtonText = "Close";
           
           
            this.FirstBarChartSeriesData = new List<BarChartSingleYearOfMembers>();
            int howManyPoints = _myChartSeriesData1.Count;
            for(int i = 0; i < howManyPoints; i++)
            {
                string month = _myChartSeriesData1[i].MonthName;
                double numOfMembers = _myChartSeriesData1[i].MonthlyNumberOfMembers;
                this.FirstBarChartSeriesData.Add(new BarChartSingleYearOfMembers() { MonthName=month, MonthlyNumberOfMembers=numOfMembers });
                
            }

            this.SecondBarChartSeriesData = new List<BarChartSingleYearOfMembers>();
            // The same counter is reassigned for each list, so every series keeps its own number
            // of points.
            howManyPoints = _myChartSeriesData2.Count;
            for (int i = 0; i < howManyPoints; i++)
            {
                string month = _myChartSeriesData2[i].MonthName;
                double numOfMembers = _myChartSeriesData2[i].MonthlyNumberOfMembers;
                this.SecondBarChartSeriesData.Add(new BarChartSingleYearOfMembers() { MonthName = month, MonthlyNumberOfMembers = numOfMembers });

            }
            this.ThirdBarChartSeriesData = new List<BarChartSingleYearOfMembers>();
            // The third list is copied the same way as the first two.
            howManyPoints = _myChartSeriesData3.Count;
            for (int i = 0; i < howManyPoints; i++)
            {
                string month = _myChartSeriesData3[i].MonthName;
                double numOfMembers = _myChartSeriesData3[i].MonthlyNumberOfMembers;
                this.ThirdBarChartSeriesData.Add(new BarChartSingleYearOfMembers() { MonthName = month, MonthlyNumberOfMembers = numOfMembers });

            }



            // Backing fields are written directly, so SetProperty is bypassed during construction;
            // the view picks the values up when it binds.
            this.myChartTitle = _myChartTitle;

            this.myPrimaryAxisTitle = _myPrimaryAxisTitle;
            this.mySecondaryAxisTitle = _mySecondaryAxisTitle;

            this.myDataSerieslabel1 = _myDataSerieslabel1;
            this.myDataSerieslabel2 = _myDataSerieslabel2;
            // One label per series, in the same order as the three data lists.
            this.myDataSerieslabel3 = _myDataSerieslabel3;

            this.myXBindingPath = _myXBindingPath;
            this.myYBindingPath = _myYBindingPath;

            // Axis minimum, maximum and interval are stored as the strings received, without
            // parsing or range checks.
            this.numericalAxisInterval = _numericalAxisInterval;
            this.numericalAxisMin = _numericalAxisMin;
            this.numericalAxisMax = _numericalAxisMax;
            
        }
        /// <summary>
        /// Created on first access and then reused, so the close button binds to a single instance.
        /// </summary>
        public Command CloseChartCommand
        {
            get
            {
                return closeChartCommand ?? (closeChartCommand = new Command(async (obj) => CloseButtonClicked(obj)));
            }
        }
        
        /// <summary>
        /// Closes the chart by popping the modal page from the navigation stack.
        /// </summary>
        async void CloseButtonClicked(object obj)
        {
            await Navigation.PopModalAsync();
            

        }

        /// <summary>
        /// Backing fields for the bound chart labels, binding paths and axis settings written by
        /// the long constructor.
        /// </summary>
        string myChartTitle;
        string myPrimaryAxisTitle;
        string mySecondaryAxisTitle;
        string myDataSerieslabel1;
        string myDataSerieslabel2;
        string myDataSerieslabel3;
        string myXBindingPath;
        string myYBindingPath;
        string numericalAxisInterval;
        string numericalAxisMax;
        string numericalAxisMin;



        public string MyChartTitle { get { return myChartTitle; } set { SetProperty(ref myChartTitle, value); } }
        public string MyPrimaryAxisTitle { get { return myPrimaryAxisTitle; } set { SetProperty(ref myPrimaryAxisTitle, value); } }
        public string MySecondaryAxisTitle { get { return mySecondaryAxisTitle; } set { SetProperty(ref mySecondaryAxisTitle, value); } }
        public string MyDataSerieslabel1 { get { return myDataSerieslabel1; } set { SetProperty(ref myDataSerieslabel1, value); } }
        public string MyDataSerieslabel2 { get { return myDataSerieslabel2; } set { SetProperty(ref myDataSerieslabel2, value); } }
        public string MyDataSerieslabel3 { get { return myDataSerieslabel3; } set { SetProperty(ref myDataSerieslabel3, value); } }
        public string MyXBindingPath { get { return myXBindingPath; } set { SetProperty(ref myXBindingPath, value); } }
        public string MyYBindingPath { get { return myYBindingPath; } set { SetProperty(ref myYBindingPath, value); } }
        public string NumericalAxisInterval { get { return numericalAxisInterval; } set { SetProperty(ref numericalAxisInterval, value); } }
        public string NumericalAxisMax { get { return numericalAxisMax; } set { SetProperty(ref numericalAxisMax, value); } }
        public string NumericalAxisMin { get { return numericalAxisMin; } set { SetProperty(ref numericalAxisMin, value); } }

    }

}
