/*
 * Backs a chart menu. It loads member items into Items and lists seven chart choices. When a
 * choice is made, it counts the loaded items by join date, sex or baptism date and builds series
 * for a bar, stacked column, pie or line chart page. ExecuteLoadItemsCommand has to fill Items
 * before a chart is picked, because every handler reads Items at the moment it runs, and an empty
 * collection gives a chart of zeros. A choice comes in through one of the per-chart commands or
 * through ItemSelectedCommand, which maps a ChartSelection's ChartCmdNumber to the same handlers;
 * each handler then derives y-axis bounds from its largest value and pushes its page modally
 * through the INavigation given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.Serialization;
using Membership.Models;
using Membership.Views;
using Membership.Services;
using System.Net.Http;
using Xamarin.Essentials;
using System.Linq.Expressions;

namespace Membership.ViewModels
{
    /// <summary>
    /// Preserve keeps every member through the Xamarin linker, so properties and commands reached
    /// only through XAML bindings are not stripped from the build.
    /// </summary>
    [Preserve(AllMembers = true)]
    [DataContract]


    public class ChartSelectionPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Set from the constructor and replaceable through Navigation; every chart handler pushes
        /// its page through it, so it must be non-null before any chart is chosen.
        /// </summary>
        private INavigation navigation;
        /// <summary>
        /// Holds the loaded member items; ExecuteLoadItemsCommand clears and refills this same
        /// instance rather than replacing it, so anything bound to the collection keeps seeing its
        /// changes.
        /// </summary>
        public ObservableCollection<Item> Items { get; set; }
        /// <summary>
        /// Replaced with a new list on every pie click and handed to the pie page; a page opened
        /// earlier keeps the list it was given.
        /// </summary>
        public List<ChartDataModel> PieSeriesData { get; set; } // used for the pie charts

        /// <summary>
        /// Menu entries built once in the constructor; each ChartCmdNumber must match a case in
        /// ItemSelected, or picking that entry opens nothing.
        /// </summary>
        public ObservableCollection<ChartSelection> ChartSelections { get; set; }

        /// <summary>
        /// Indexed by month minus one, so Joined.Month 1 gives "Jan" and 12 gives "Dec"; it labels
        /// the twelve bars each bar handler builds.
        /// </summary>
        string[] MonthNameAbr = new string[]
        {
            "Jan",
            "Feb",
            "Mar",
            "Apr",
            "May",
            "Jun",
            "Jul",
            "Aug",
            "Sep",
            "Oct",
            "Nov",
            "Dec",
        };

        /// <summary>
        /// Each chart has a text for its button and a command field that stays null until the
        /// matching public command property is first read.
        /// </summary>
        private string barChart1ButtonText;
        private Command barChart1ButtonCommand;

        private string barChartMembers2YearsText;
        private Command barChartMembers2YearsCommand;

        private string barChartMembers3YearsText;
        private Command barChartMembers3YearsCommand;


        private string pieChartMenWomenJoined1YearText;
        private Command pieChartMenWomenJoined1YearCommand;

        private string pieChartMenWomenJoinedPreviousYearText;
        private Command pieChartMenWomenJoinedPreviousYearCommand;

        private string stackedColYearlyBaptismsText;
        private Command stackedColYearlyBaptismsCommand;

        private string lineChartYearlyNewMbrsByGenderText;
        private Command lineChartYearlyNewMbrsByGenderCommand;


        private Command<object> itemSelectedCommand;

        public INavigation Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
            }
        }

        public string BarChart1ButtonText
        {
            get => barChart1ButtonText;
            set => SetProperty(ref barChart1ButtonText, value);
        }

        /// <summary>
        /// Created on first read and cached, so every binding gets the same Command instance; the
        /// other chart commands below follow the same pattern.
        /// </summary>
        public Command BarChart1ButtonCommand =>
                       barChart1ButtonCommand ?? (barChart1ButtonCommand = new Command(BarChart1ButtonClicked));

        /// <summary>
        /// Stores the navigation, creates an empty Items collection to be filled later, and builds
        /// the seven menu entries and the button texts; no data is loaded here.
        /// </summary>
        public ChartSelectionPageViewModel(INavigation _navigation)
        {
            navigation = _navigation;
            Items = new ObservableCollection<Item>();
            Title = "Chart Selection";
            // These are only the values assigned to ChartTypeImage: the four bar-type entries
            // share one value and the two pie entries share another.
            string chartTypeImageBar1 = "Barchart1"; // ChartImage
            string chartTypeImageBar2 = "Barchart1"; // ChartImage
            string chartTypeImageBar3 = "Barchart1"; // ChartImage
            string chartTypeImageBar4 = "Barchart1"; // ChartImage
            string chartTypeImagePie = "Piechart1"; // ChartImage
            string chartTypeImageLine1 = "Linechart1"; // ChartImage

            ChartSelections = new ObservableCollection<ChartSelection>();
            // Numbers 1 to 7 run in the order the entries appear and are the keys ItemSelected
            // switches on.
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 1, 
                ChartSelectionText = "Monthly Members\nCurrent Year", 
                ChartTypeImage = chartTypeImageBar1 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 2, 
                ChartSelectionText = "Monthly Members\nTwo Years", 
                ChartTypeImage = chartTypeImageBar2 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 3, 
                ChartSelectionText = "Monthly Members\nThree Years", 
                ChartTypeImage = chartTypeImageBar3 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 4, 
                ChartSelectionText = "Yearly Baptisms", 
                ChartTypeImage = chartTypeImageBar4 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 5, 
                ChartSelectionText = "Gender Breakdown\nCurrent Year", 
                ChartTypeImage = chartTypeImagePie 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 6, 
                ChartSelectionText = "Gender Breakdown\nPrevious Year", 
                ChartTypeImage = chartTypeImagePie 
            });
            ChartSelections.Add(new ChartSelection { ChartCmdNumber = 7, 
                ChartSelectionText = "Yearly New Members\nBy Gender", 
                ChartTypeImage = chartTypeImageLine1 
            });

            // Button texts for the separate chart commands, the same strings as the matching menu
            // entries.
            BarChart1ButtonText = "Monthly Members\nCurrent Year";
            BarChartMembers2YearsText = "Monthly Members\nTwo Years";
            BarChartMembers3YearsText = "Monthly Members\nThree Years";
            StackedColYearlyBaptismsText = "Yearly Baptisms";
            PieChartMenWomenJoined1YearText = "Gender Breakdown\nCurrent Year";
            PieChartMenWomenJoinedPreviousYearText = "Gender Breakdown\nPrevious Year";
            LineChartYearlyNewMbrsByGenderText = "Yearly New Members\nBy Gender";
        }

        public string BarChartMembers2YearsText
        {
            get => barChartMembers2YearsText;
            set => SetProperty(ref barChartMembers2YearsText, value);
        }

        public Command BarChartMembers2YearsCommand =>
                       barChartMembers2YearsCommand ?? (barChartMembers2YearsCommand = new Command(BarChartMembers2YearsClicked));

        public string BarChartMembers3YearsText
        {
            get => barChartMembers3YearsText;
            set => SetProperty(ref barChartMembers3YearsText, value);
        }

        public Command BarChartMembers3YearsCommand =>
                       barChartMembers3YearsCommand ?? (barChartMembers3YearsCommand = new Command(BarChartMembers3YearsClicked));

        public string PieChartMenWomenJoined1YearText
        {
            get => pieChartMenWomenJoined1YearText;
            set => SetProperty(ref pieChartMenWomenJoined1YearText, value);
        }

        public Command PieChartMenWomenJoined1YearCommand =>
                       pieChartMenWomenJoined1YearCommand ?? (pieChartMenWomenJoined1YearCommand = new Command(PieChartMenWomenJoined1YearClicked));

        public string PieChartMenWomenJoinedPreviousYearText
        {
            get => pieChartMenWomenJoinedPreviousYearText;
            set => SetProperty(ref pieChartMenWomenJoinedPreviousYearText, value);
        }

        public Command PieChartMenWomenJoinedPreviousYearCommand =>
                       pieChartMenWomenJoinedPreviousYearCommand ?? (pieChartMenWomenJoinedPreviousYearCommand = new Command(PieChartMenWomenJoinedPreviousYearClicked));

        public string StackedColYearlyBaptismsText
        {
            get => stackedColYearlyBaptismsText;
            set => SetProperty(ref stackedColYearlyBaptismsText, value);
        }

        public Command StackedColYearlyBaptismsCommand =>
                       stackedColYearlyBaptismsCommand ?? (stackedColYearlyBaptismsCommand = new Command(StackedColYearlyBaptismsCommandClicked));

        public string LineChartYearlyNewMbrsByGenderText
        {
            get => lineChartYearlyNewMbrsByGenderText;
            set => SetProperty(ref lineChartYearlyNewMbrsByGenderText, value);
        }

        public Command LineChartYearlyNewMbrsByGenderCommand =>
                       lineChartYearlyNewMbrsByGenderCommand ?? (lineChartYearlyNewMbrsByGenderCommand = new Command(LineChartYearlyNewMbrsByGenderClicked));

        /// <summary>
        /// Takes an object parameter so any tapped item can be passed; ItemSelected ignores
        /// anything that is not a ChartSelection.
        /// </summary>
        public Command<object> ItemSelectedCommand =>
                       itemSelectedCommand ?? (itemSelectedCommand = new Command<object>(ItemSelected));

        /// <summary>
        /// Pie for the current year: among the items with a non-null Sex that joined this year, the
        /// female and male shares are passed as whole-number percentages.
        /// </summary>
        private async void PieChartMenWomenJoined1YearClicked()
        {
            
            PieSeriesData = new List<ChartDataModel>();
            // DateTime.Now is read at click time, so the year shown follows the device clock, not
            // the time Items was loaded.
            var yearToDisplay = DateTime.Now.Year;
            var yearToDisplayStr = yearToDisplay.ToString();
            int womenPercent = 0;
            int menPercent = 0;
            // Matches on the year's string form, which picks the same items as comparing the
            // integers; the null-Sex filter comes before counting so Sex.ToString() below is never
            // called on null.
            var ItemsForYear = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr);
            ItemsForYear = ItemsForYear
                       .Where(x => x.Sex != null);
            // TotalCount counts every item with a non-null Sex, so it is the denominator even for
            // items whose Sex is neither "F" nor "M".
            var TotalCount = ItemsForYear.Count();
            // With no matching items both percentages stay 0 and the page receives two zero
            // slices; skipping the division here also keeps it from dividing by zero.
            if (TotalCount > 0)
            {
                var womenCount = ItemsForYear.Where(x => x.Sex.ToString() == "F").Count();
                var menCount = ItemsForYear.Where(x => x.Sex.ToString() == "M").Count();
                // Dividing by TotalCount * .01 gives a double percentage, and adding .5 before the
                // int cast rounds half up: 3 women of 7 gives 42.857..., plus .5 is 43.357...,
                // cast to 43, leaving men at 57.
                womenPercent = (int)((womenCount / (TotalCount * .01)) + .5);
                // The male slice is the remainder of 100 only when at least one "M" exists; with 4
                // women of 4 the split is 100 and 0.
                if (menCount > 0)
                {
                    menPercent = 100 - womenPercent;
                }
            }
            // Female is added first and Male second, and both slices are added even when zero.
            PieSeriesData.Add(new ChartDataModel("Female", womenPercent));
            PieSeriesData.Add(new ChartDataModel("Male", menPercent));
            String titleToDisplay = "New Members By Gender: " + yearToDisplayStr;
            // The page gets the same list instance just stored in PieSeriesData.
            await Navigation.PushModalAsync(new NavigationPage(new ChartPieMenWomenJoined1YearPage(titleToDisplay, PieSeriesData)));

        }

        /// <summary>
        /// Same calculation as the current-year pie, moved back one year and shown on the same pie
        /// page type with that year in the title.
        /// </summary>
        private async void PieChartMenWomenJoinedPreviousYearClicked()
        {

            PieSeriesData = new List<ChartDataModel>();
            // DateTime.Now.Year - 1 is the only change from the current-year pie; every count
            // below is limited to that year.
            var yearToDisplay = DateTime.Now.Year -1;
            var yearToDisplayStr = yearToDisplay.ToString();
            int womenPercent = 0;
            int menPercent = 0;
            var ItemsForYear = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr);
            ItemsForYear = ItemsForYear
                       .Where(x => x.Sex != null);
            var TotalCount = ItemsForYear.Count();
            if (TotalCount > 0)
            {
                var womenCount = ItemsForYear.Where(x => x.Sex.ToString() == "F").Count();
                var menCount = ItemsForYear.Where(x => x.Sex.ToString() == "M").Count();
                womenPercent = (int)((womenCount / (TotalCount * .01)) + .5);
                if (menCount > 0)
                {
                    menPercent = 100 - womenPercent;
                }
            }
            PieSeriesData.Add(new ChartDataModel("Female", womenPercent));
            PieSeriesData.Add(new ChartDataModel("Male", menPercent));
            String titleToDisplay = "New Members By Gender: " + yearToDisplayStr;
            await Navigation.PushModalAsync(new NavigationPage(new ChartPieMenWomenJoined1YearPage(titleToDisplay, PieSeriesData)));

        }

        /// <summary>
        /// Bar chart of how many items joined in each month of the current year; the monthly counts
        /// also set the y-axis range.
        /// </summary>
        private async void BarChart1ButtonClicked()
        {

            // Gets exactly twelve entries, January to December, including months with no joins, so
            // the x-axis always shows the whole year.
            List<BarChartSingleYearOfMembers> BarSeriesData = new List<BarChartSingleYearOfMembers>();
            
           
            var yearToDisplay = DateTime.Now.Year;
            var yearToDisplayStr = yearToDisplay.ToString();
            // The query is deferred, so each month's count below runs it again against Items as it
            // stands at click time.
            var ItemsForYear = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr).OrderBy(m => m.Joined);
            int maxMonthValueForYear = 0;
            // i runs 1 to 12 to match DateTime.Month, and MonthNameAbr[i - 1] turns it into the
            // label.
            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth = ItemsForYear.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth });
                // Tracks the busiest month, the one value the axis bounds below depend on.
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth);
            }

            string yAxisMinimum = "0";
            string yAxisMaximum;
            string yAxisInterval;
            // Fixed axis tops keep small charts readable: a peak of 0 to 9 gives 0 to 10 by 1, 10
            // to 24 gives 0 to 25 by 5, and 25 to 49 gives 0 to 50 by 5. The bounds are passed as
            // strings.
            if (maxMonthValueForYear < 10)
            {
                yAxisMaximum = "10";
                yAxisInterval = "1";
            }
            else if (maxMonthValueForYear < 25)
            {
                yAxisMaximum = "25";
                yAxisInterval = "5";
            }
            else if (maxMonthValueForYear < 50)
            {
                yAxisMaximum = "50";
                yAxisInterval = "5";
            }
            else
            {
                // From 50 up the top is the peak itself and the step is a tenth of it by integer
                // division: a peak of 57 gives top 57 and step 5, a peak of 123 gives 123 and 12.
                yAxisMaximum = maxMonthValueForYear.ToString();
                yAxisInterval = (maxMonthValueForYear / 10).ToString();
            }

            string ChartTitle = "Monthly New Members: " + yearToDisplayStr;
            string PrimaryXAxisTitle = "Month";  
            string RecordCountMemberJoined = "Members Joined";
            string YAxisLabel = "Number Joined";
            // These two strings match the names of the BarChartSingleYearOfMembers properties that
            // hold each bar's label and count.
            string xFieldLabel = "MonthName";
            string yFieldLabel = "MonthlyNumberOfMembers";

            // Arguments are positional, so their order here has to follow the page constructor's
            // parameter order.
            await Navigation.PushModalAsync(new NavigationPage(new ChartBarChartPage(
               ChartTitle,
               PrimaryXAxisTitle,
               RecordCountMemberJoined,
               YAxisLabel,
               xFieldLabel,
               yFieldLabel,
               yAxisMinimum,
               yAxisMaximum,
               yAxisInterval,
               BarSeriesData)));
        }

        /// <summary>
        /// Two bar series of monthly joins, last year in BarSeriesData and the current year in
        /// BarSeriesData2, drawn against one shared axis.
        /// </summary>
        private async void BarChartMembers2YearsClicked()
        {
            List<BarChartSingleYearOfMembers> BarSeriesData = new List<BarChartSingleYearOfMembers>();
            List<BarChartSingleYearOfMembers> BarSeriesData2 = new List<BarChartSingleYearOfMembers>();
            // The first series is last year; its loop fills it before the current year's loop
            // runs.
            var yearToDisplay = DateTime.Now.Year - 1;
            var yearToDisplayStr = yearToDisplay.ToString();

            var ItemsForYear = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr);
            var ItemsForYearTemp = ItemsForYear.OrderBy(m => m.Joined);

            int maxMonthValueForYear = 0;

            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth = ItemsForYearTemp.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth });
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth);
            }
            //second year data of members

            var yearToDisplay2 = DateTime.Now.Year;
            var yearToDisplayStr2 = yearToDisplay2.ToString();

            // The current year's items, counted month by month into BarSeriesData2 with the same
            // month labels.
            var SecondYearItems = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr2);
            var SecondYearItemsTemp = SecondYearItems.OrderBy(m => m.Joined);


            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth2 = SecondYearItemsTemp.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData2.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth2 });
                // maxMonthValueForYear carries over from the first year's loop, so the axis fits
                // the busiest month of either year and both series share one scale.
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth2);
            }

            string yAxisMinimum = "0";
            string yAxisMaximum;
            string yAxisInterval;
            if (maxMonthValueForYear < 10)
            {
                yAxisMaximum = "10";
                yAxisInterval = "1";
            }
            else if (maxMonthValueForYear < 25)
            {
                yAxisMaximum = "25";
                yAxisInterval = "5";
            }
            else if (maxMonthValueForYear < 50)
            {
                yAxisMaximum = "50";
                yAxisInterval = "5";
            }
            else 
            {
                yAxisMaximum = maxMonthValueForYear.ToString();
                yAxisInterval = (maxMonthValueForYear / 10).ToString();
            }
            
            var thisYear = (DateTime.Now.Year);

            // The title runs from the previous year to the current one.
            string ChartTitle = "Monthly New Members: " + (thisYear - 1).ToString() + " to " + thisYear.ToString();
            string PrimaryXAxisTitle = "Month";  
            string RecordCountMemberJoined = "Members Joined";
            // YearToDisplay1 and YearToDisplay2 label the two series in the same order as
            // BarSeriesData and BarSeriesData2.
            string YearToDisplay1 = (DateTime.Now.Year - 1).ToString();
            string YearToDisplay2 = (DateTime.Now.Year).ToString();

            string xFieldLabel = "MonthName";
            string yFieldLabel = "MonthlyNumberOfMembers";
            await Navigation.PushModalAsync(new NavigationPage(new ChartBarChartMembers2YearsPage(               
               ChartTitle,
               PrimaryXAxisTitle,
               RecordCountMemberJoined,
               YearToDisplay1,
               YearToDisplay2,
               xFieldLabel,
               yFieldLabel,
               yAxisMinimum,
               yAxisMaximum,
               yAxisInterval,
               BarSeriesData,
               BarSeriesData2)));
        }

        /// <summary>
        /// Three bar series for two years back, last year and this year, built the same way as the
        /// two-year chart, with one peak kept across all 36 months.
        /// </summary>
        private async void BarChartMembers3YearsClicked()
        {
            List<BarChartSingleYearOfMembers> BarSeriesData = new List<BarChartSingleYearOfMembers>();
            List<BarChartSingleYearOfMembers> BarSeriesData2 = new List<BarChartSingleYearOfMembers>();
            List<BarChartSingleYearOfMembers> BarSeriesData3 = new List<BarChartSingleYearOfMembers>();
            var yearToDisplay = DateTime.Now.Year - 2;
            var yearToDisplayStr = yearToDisplay.ToString();

            var ItemsForYear = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr);
            var ItemsForYearTemp = ItemsForYear.OrderBy(m => m.Joined);

            int maxMonthValueForYear = 0;

            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth = ItemsForYearTemp.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth });
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth);
            }
            //second year data of members

            var yearToDisplay2 = DateTime.Now.Year - 1;
            var yearToDisplayStr2 = yearToDisplay2.ToString();

            var SecondYearItems = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr2);
            var SecondYearItemsTemp = SecondYearItems.OrderBy(m => m.Joined);


            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth2 = SecondYearItemsTemp.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData2.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth2 });
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth2);
            }

            //third year data of members

            var yearToDisplay3 = DateTime.Now.Year;
            var yearToDisplayStr3 = yearToDisplay3.ToString();

            var ThirdYearItems = Items.Where(x => x.Joined.Year.ToString() == yearToDisplayStr3);
            var ThirdYearItemsTemp = ThirdYearItems.OrderBy(m => m.Joined);


            for (int i = 1; i <= 12; i++)
            {
                var howManyForMonth3 = ThirdYearItemsTemp.Where(x => x.Joined.Month == i).ToList().Count;
                BarSeriesData3.Add(new BarChartSingleYearOfMembers { MonthName = MonthNameAbr[i - 1], MonthlyNumberOfMembers = howManyForMonth3 });
                // After this loop the peak covers all three years, and only then are the shared
                // axis bounds picked.
                maxMonthValueForYear = Math.Max(maxMonthValueForYear, howManyForMonth3);
            }

            string yAxisMinimum = "0";
            string yAxisMaximum;
            string yAxisInterval;
            if (maxMonthValueForYear < 10)
            {
                yAxisMaximum = "10";
                yAxisInterval = "1";
            }
            else if (maxMonthValueForYear < 25)
            {
                yAxisMaximum = "25";
                yAxisInterval = "5";
            }
            else if (maxMonthValueForYear < 50)
            {
                yAxisMaximum = "50";
                yAxisInterval = "5";
            }
            else
            {
                yAxisMaximum = maxMonthValueForYear.ToString();
                yAxisInterval = (maxMonthValueForYear / 10).ToString();
            }

            var thisYear = (DateTime.Now.Year);

            string ChartTitle = "Monthly New Members: " + (thisYear-2).ToString() + " to " + thisYear.ToString();
            string PrimaryXAxisTitle = "Month";
            string RecordCountMemberJoined = "Members Joined";
            string YearToDisplay1 = (DateTime.Now.Year -2).ToString();
            string YearToDisplay2 = (DateTime.Now.Year - 1).ToString();
            // The three year labels follow the same oldest-to-newest order as BarSeriesData,
            // BarSeriesData2 and BarSeriesData3.
            string YearToDisplay3 = (DateTime.Now.Year).ToString();

            string xFieldLabel = "MonthName";
            string yFieldLabel = "MonthlyNumberOfMembers";
            await Navigation.PushModalAsync(new NavigationPage(new ChartBarChartMembers3YearsPage(
               ChartTitle,
               PrimaryXAxisTitle,
               RecordCountMemberJoined,
               YearToDisplay1,
               YearToDisplay2,
               YearToDisplay3,
               xFieldLabel,
               yFieldLabel,
               yAxisMinimum,
               yAxisMaximum,
               yAxisInterval,
               BarSeriesData,
               BarSeriesData2,
               BarSeriesData3)));

        }

        /// <summary>
        /// Stacked columns of baptisms per year for the last three years, women in Data1 and men in
        /// Data2, each list holding one entry per year from oldest to current.
        /// </summary>
        private async void StackedColYearlyBaptismsCommandClicked()
        {
            List<ChartDataModel> Data1 = new List<ChartDataModel>();
            List<ChartDataModel> Data2 = new List<ChartDataModel>();

            String yearToDisplayStr0 = (DateTime.Now.Year - 2).ToString();
            String yearToDisplayStr1 = (DateTime.Now.Year - 1).ToString();
            var yearToDisplayStr2 = DateTime.Now.Year.ToString();

            // Only items with BaptismCandidate true and a non-null Sex are counted.
            var baptismMembersWithSex = Items
                                       .Where(x => x.BaptismCandidate == true)
                                       .Where(x => x.Sex != null);
            var menBaptisms = baptismMembersWithSex.Where(x => x.Sex.ToString() == "M");
            // Both lists also require a ZionBaptismDate, which keeps ZionBaptismDate.Value below
            // from being read on a null date.
            var womenBaptisms = baptismMembersWithSex.Where(x => x.Sex.ToString() == "F" && x.ZionBaptismDate != null);
            // The queries are deferred, so this later filter still applies before any Count runs.
            menBaptisms = menBaptisms.Where(x => x.ZionBaptismDate != null);

            int tempNumW = 0;
            int tempNumM = 0;

            int maxDataValueForYear = 0;

            // For 3 years
            tempNumW = womenBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr0).Count();
            // Each entry is keyed by its year string, so both series line up on the same three x
            // positions.
            Data1.Add(new ChartDataModel(yearToDisplayStr0, tempNumW));

            tempNumM = menBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr0).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr0, tempNumM));
            // The peak uses men plus women because the two columns stack: 4 women and 7 men in a
            // year make a column 11 high, which picks the 0 to 25 axis stepping by 5.
            maxDataValueForYear = Math.Max(maxDataValueForYear, (tempNumM + tempNumW));

            //For 2 years
            tempNumW = womenBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr1).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr1, tempNumW));

            tempNumM = menBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr1).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr1, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, (tempNumM + tempNumW));

            //for 1 year
            tempNumW = womenBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr2).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr2, tempNumW));

            tempNumM = menBaptisms.Where(x => x.ZionBaptismDate.Value.Year.ToString() == yearToDisplayStr2).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr2, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, (tempNumM + tempNumW));

            string yAxisMinimum = "0";
            string yAxisMaximum;
            string yAxisInterval;
            // Same axis buckets as the bar charts, applied to the tallest stacked column.
            if (maxDataValueForYear < 10)
            {
                yAxisMaximum = "10";
                yAxisInterval = "1";
            }
            else if (maxDataValueForYear < 25)
            {
                yAxisMaximum = "25";
                yAxisInterval = "5";
            }
            else if (maxDataValueForYear < 50)
            {
                yAxisMaximum = "50";
                yAxisInterval = "5";
            }
            else
            {
                yAxisMaximum = maxDataValueForYear.ToString();
                yAxisInterval = (maxDataValueForYear / 10).ToString();
            }

            string ChartTitle = "Yearly Baptisms";
            string PrimaryYAxisTitle = "Number Baptized";
            String LegendTitleWomen = "Female";
            String LegendTitleMen = "Male";

            // The women's legend and Data1 are passed before the men's legend and Data2; the
            // positions must stay paired.
            await Navigation.PushModalAsync(new NavigationPage(new ChartStackedColYearlyBaptismsPage(
               ChartTitle,
               PrimaryYAxisTitle,
               LegendTitleWomen,
               LegendTitleMen,
               yAxisMinimum,
               yAxisMaximum,
               yAxisInterval,
               Data1,
               Data2)));
        }
        /// <summary>
        /// Line chart of yearly joins by sex over four years, three years back through the current
        /// one, women in Data1 and men in Data2.
        /// </summary>
        private async void LineChartYearlyNewMbrsByGenderClicked()
        {
            List<ChartDataModel> Data1 = new List<ChartDataModel>();
            List<ChartDataModel> Data2 = new List<ChartDataModel>();

            // Four year strings, oldest first; each appears once in Data1 and once in Data2, in
            // this order.
            String yearToDisplayStr0 = (DateTime.Now.Year - 3).ToString();
            String yearToDisplayStr1 = (DateTime.Now.Year - 2).ToString();
            String yearToDisplayStr2 = (DateTime.Now.Year - 1).ToString();
            var yearToDisplayStr3 = DateTime.Now.Year.ToString();

            // Items with a null Sex are dropped so Sex.ToString() is never called on null; any
            // value other than "M" or "F" lands in neither line.
            var membersWithSex = Items.Where(x => x.Sex != null);
            var menJoined = membersWithSex.Where(x => x.Sex.ToString() == "M");
            var womenJoined = membersWithSex.Where(x => x.Sex.ToString() == "F");

            int tempNumW = 0;
            int tempNumM = 0;

            int maxDataValueForYear = 0;
            // For past 4 years

            tempNumW = womenJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr0).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr0, tempNumW));
            // Unlike the stacked baptism chart, the peak is taken over each line's own values, not
            // their sum, since the lines are drawn separately: 6 women and 8 men in a year give a
            // peak of 8.
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumW);
            tempNumM = menJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr0).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr0, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumM);

            //For 3 years
            tempNumW = womenJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr1).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr1, tempNumW));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumW);

            tempNumM = menJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr1).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr1, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumM);

            //For 2 years
            tempNumW = womenJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr2).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr2, tempNumW));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumW);

            tempNumM = menJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr2).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr2, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumM);

            //for 1 year
            tempNumW = womenJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr3).Count();
            Data1.Add(new ChartDataModel(yearToDisplayStr3, tempNumW));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumW);

            tempNumM = menJoined.Where(x => x.Joined.Year.ToString() == yearToDisplayStr3).Count();
            Data2.Add(new ChartDataModel(yearToDisplayStr3, tempNumM));
            maxDataValueForYear = Math.Max(maxDataValueForYear, tempNumM);

            string yAxisMinimum = "0";
            string yAxisMaximum;
            string yAxisInterval;
            if (maxDataValueForYear < 10)
            {
                yAxisMaximum = "10";
                yAxisInterval = "1";
            }
            else if (maxDataValueForYear < 25)
            {
                yAxisMaximum = "25";
                yAxisInterval = "5";
            }
            else if (maxDataValueForYear < 50)
            {
                yAxisMaximum = "50";
                yAxisInterval = "5";
            }
            else
            {
                yAxisMaximum = maxDataValueForYear.ToString();
                yAxisInterval = (maxDataValueForYear / 10).ToString();
            }

            string ChartTitle = "Yearly New Members By Gender";
            var LegendTitleWomen = "Female";
            var LegendTitleMen = "Male";

            // This page takes no axis titles, only the chart title, the two legend labels, the
            // axis bounds and the two series.
            await Navigation.PushModalAsync(new NavigationPage(new ChartLineYearlyNewMbrsByGenderPage(
               ChartTitle,
               LegendTitleWomen,
               LegendTitleMen,
               yAxisMinimum,
               yAxisMaximum,
               yAxisInterval,
               Data1,
               Data2)));
        }

        /// <summary>
        /// Routes a tapped menu entry to its chart handler by ChartCmdNumber; the as-cast turns any
        /// other object, and null, into null, which is ignored.
        /// </summary>
        void ItemSelected(object attachedObject)
        {

            var item = attachedObject as ChartSelection;
            if (item == null)
                return;
            // The handlers are async void, so each call starts the chart work and returns once
            // navigation has begun, without waiting for the page to appear.
            switch (item.ChartCmdNumber)

            {
                case 1: BarChart1ButtonClicked(); return;
                case 2: BarChartMembers2YearsClicked(); return;
                case 3: BarChartMembers3YearsClicked(); return;
                case 4: StackedColYearlyBaptismsCommandClicked(); return;
                case 5: PieChartMenWomenJoined1YearClicked(); return;
                case 6: PieChartMenWomenJoinedPreviousYearClicked(); return;
                case 7: LineChartYearlyNewMbrsByGenderClicked(); return;
                // Numbers outside 1 to 7 open nothing.
                default: return;
            }

        }

        /// <summary>
        /// Reloads Items from DataStore.GetItemsAsync(true) with IsBusy on during the work; the
        /// chart handlers count whatever Items holds when tapped, so they depend on this having
        /// finished.
        /// </summary>
        internal async Task ExecuteLoadItemsCommand()
        {

            // IsBusy is set before the try so that the finally clears it on success and on error
            // alike.
            IsBusy = true;

            try
            {
                // The list is cleared before the fetch, so if the fetch throws, Items stays empty,
                // the charts count nothing and the error is shown.
                Items.Clear();
                var items = await DataStore.GetItemsAsync(true);
                // Items are added one at a time into the existing collection, so each addition is
                // a separate collection change.
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // The error is shown and not rethrown, so callers always see this task complete
                // normally.
                Debug.WriteLine(ex);
                // Title is "Chart Selection" from the constructor and becomes the alert's heading,
                // with the exception message as its body.
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
