/*
 * Builds a yearly report of the members who joined in one year, grouped by join month. Both
 * ExecuteLoadItemsCommand and CreatePdfClicked read every member from DataStore, keep those whose
 * Joined year text equals yearToDisplayStr, and sort them by Joined ascending. The load fills
 * LvItems with one group per month that has members and sets YearlyTotal. The PDF path flattens
 * the same members into rows and opens SaveYearlyReportPage1 as a modal page. Tapping or selecting
 * a member pushes ItemDetailPage through the INavigation passed to the constructor, so that
 * navigation must be set before any selection happens.
 */
using Membership.Models;
using Membership.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Membership.ViewModels
{
    public class GroupedYearlyReportViewModel1 : BaseViewModel
    {
        /// <summary>
        /// Backing collection created once in the constructor and then only cleared and refilled,
        /// so anything bound to LvItems keeps the same instance and sees each reload.
        /// </summary>
        ObservableCollection<GroupedItemModel> lvItems { get; set; }
        public ObservableCollection<GroupedItemModel> LvItems
        {
            get => lvItems;
        }





        Item _selectedItem;
        /// <summary>
        /// Setting a member here also navigates to its detail page, and setting null does nothing
        /// beyond storing it.
        /// </summary>
        public Item SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                OnItemSelected(value);
            }
        }

        /// <summary>
        /// Year used as the filter by both the load and the PDF export, compared as text with each
        /// member's Joined.Year, and it starts as the current year.
        /// </summary>
        private string yearToDisplayStr = DateTime.Today.Year.ToString();
        public string YearToDisplayStr
        {
            get { return yearToDisplayStr; }
            set { SetProperty(ref yearToDisplayStr, value); }
        }



        private bool overrideShouldResetReportYear = false;
        public bool OverrideShouldResetReportYear
        {
            get
            {
                return overrideShouldResetReportYear;
            }
            set
            {
                SetProperty(ref overrideShouldResetReportYear, value);
            }
        }



        /// <summary>
        /// Created lazily on first read and then reused for later reads.
        /// </summary>
        public Command CreatePdfCommand => createPdfCommand ?? (createPdfCommand = new Command(CreatePdfClicked));
        Command createPdfCommand;

        /// <summary>
        /// Rows are built in join order, with the month both as a number for sorting or grouping
        /// and as a name for display.
        /// </summary>
        private async void CreatePdfClicked(object obj)
        {
            var lMbrMasterData=await DataStore.GetItemsAsync(true);

            // Ascending order by Joined means rows come out month by month and, within a month, by
            // day.
            var sortedMembersWithinMonth= lMbrMasterData.Where(x => x.Joined.Year.ToString()==yearToDisplayStr).OrderBy(m => m.Joined).ToList();



            var lvmList = new List<YearlyMbrWithMonthNbr>();

            string monthNameStr;
            int monthInt;
            DateTime firstOfMonth;
            string memberName;
            string phone;
            foreach (Item mbr in sortedMembersWithinMonth)
            {
                
                monthInt = mbr.Joined.Month;
                // The fixed year only serves to format the month name, and day 1 exists in every
                // month, so no month can fail. A member who joined on 15 March gives monthInt 3,
                // monthNameStr "March" in an English culture, and joinDate "15".
                firstOfMonth = new DateTime(2020, monthInt, 1);
                monthNameStr = firstOfMonth.ToString("MMMM");
                memberName = mbr.FirstName + " " + mbr.LastName;
                phone=mbr.CellPhone;
                // The cell phone is preferred, and the landline is used only when the cell value
                // is null or empty.
                if(string.IsNullOrEmpty(phone))
                {
                    phone = mbr.Phone;
                }


                lvmList.Add(new YearlyMbrWithMonthNbr(monthName: monthNameStr, joinDate: mbr.Joined.Day.ToString() , memberName: memberName
                    , monthNameInt: monthInt, phone: phone));
            }

            // The flag is set before the modal save page opens, so it is already true while that
            // page is shown.
            OverrideShouldResetReportYear = true;

            await Navigation.PushModalAsync(new NavigationPage(new SaveYearlyReportPage1(yearToDisplayStr, lvmList)));


        }


        private int yearlyTotal;
        public int YearlyTotal
        {
            get { return yearlyTotal; }
            set { SetProperty(ref yearlyTotal, value); }
        }


        private string selectedYear = DateTime.Today.Year.ToString();
        public string SelectedYear
        {
            get { return selectedYear; }
            set {
                SetProperty(ref selectedYear, value);
                
                
            }
        }


        public List<String> Years { get; set; }

        public Command<Item> ItemTapped { get; }

        private INavigation navigation;
        public INavigation Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
            }
        }
        /// <summary>
        /// Years holds one string per year from START_YEAR through the current year, inclusive and
        /// ascending.
        /// </summary>
        public GroupedYearlyReportViewModel1(INavigation _navigation)
        {
            this.Navigation = _navigation;
            Title = "Yearly Report";
            ItemTapped = new Command<Item>(OnItemSelected);

            // fill a list of years
            Years = new List<String>();
            const int START_YEAR = 2018;
            var currentYear = DateTime.Today.Year;

            for (Int32 index = START_YEAR; index <= currentYear; index++)
            {
                Years.Add(index.ToString());
            }


            lvItems = new ObservableCollection<GroupedItemModel>();

        }

        /// <summary>
        /// A null item is ignored so that clearing a selection does not navigate.
        /// </summary>
        private async void OnItemSelected(Item item)
        {
            if (item == null)
                return;

            // This will push the ItemDetailPage onto the navigation stack
            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));


        }

        /// <summary>
        /// The load is started without being awaited, so this returns while the groups are still
        /// being rebuilt.
        /// </summary>
        public void OnAppearing()
        {
            ExecuteLoadItemsCommand();
        }





        /// <summary>
        /// Members are bucketed into twelve fixed month groups in calendar order. Because the
        /// source is already sorted by Joined, each group lists its members in join order.
        /// </summary>
        public async Task ExecuteLoadItemsCommand()
        {
            var lMbrMasterData = await DataStore.GetItemsAsync(true);

            var mbrLstWithMonthNbrs = lMbrMasterData.Where(x => x.Joined.Year.ToString() == yearToDisplayStr).OrderBy(m => m.Joined).ToList();


            var janModel = new GroupedItemModel() { MonthName = "January" , ShortName="jan" };
            var febModel = new GroupedItemModel() { MonthName = "February", ShortName = "feb" };
            var marchModel = new GroupedItemModel() { MonthName = "March", ShortName = "mar" };
            var aprilModel = new GroupedItemModel() { MonthName = "April", ShortName = "apr" };
            var mayModel = new GroupedItemModel() { MonthName = "May", ShortName = "may" };
            var juneModel = new GroupedItemModel() { MonthName = "June", ShortName = "jun" };
            var julyModel = new GroupedItemModel() { MonthName = "July", ShortName = "jul" };
            var augModel = new GroupedItemModel() { MonthName = "August", ShortName = "aug" };
            var septModel = new GroupedItemModel() { MonthName = "September", ShortName = "sep" };
            var octModel = new GroupedItemModel() { MonthName = "October", ShortName = "oct" };
            var novModel = new GroupedItemModel() { MonthName = "November", ShortName = "nov" };
            var decModel = new GroupedItemModel() { MonthName = "December", ShortName = "dec" };


            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 1).ToList())
                janModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 2).ToList())
                febModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 3).ToList())
                marchModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 4).ToList())
                aprilModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 5).ToList())
                mayModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 6).ToList())
                juneModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 7).ToList())
                julyModel.Add(item);

            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 8).ToList())
                augModel.Add(item);


            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 9).ToList())
                septModel.Add(item);


            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 10).ToList())
                octModel.Add(item);


            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 11).ToList())
                novModel.Add(item);


            foreach (Item item in mbrLstWithMonthNbrs.Where(x => x.Joined.Month == 12).ToList())
                decModel.Add(item);


           
            // Empty months are left out, so the list shows only months with joins. For example,
            // with 3 members in January and 2 in May, LvItems holds the January and May groups and
            // YearlyTotal becomes 5.
            lvItems.Clear();
            if (janModel.Count > 0)
                lvItems.Add(janModel);
            if (febModel.Count > 0)
                lvItems.Add(febModel);
          
            if (marchModel.Count > 0)
                lvItems.Add(marchModel);
            if (aprilModel.Count > 0)
                lvItems.Add(aprilModel);
           
            if (mayModel.Count > 0)
                lvItems.Add(mayModel);
            if (juneModel.Count > 0)
                lvItems.Add(juneModel);
           
            if (julyModel.Count > 0)
                lvItems.Add(julyModel);
            if (augModel.Count > 0)
                lvItems.Add(augModel);
            
            if (septModel.Count > 0)
                lvItems.Add(septModel);
            if (octModel.Count > 0)
                lvItems.Add(octModel);
            if (novModel.Count > 0)
                lvItems.Add(novModel);
            if (decModel.Count > 0)
                lvItems.Add(decModel);



            // The sum counts every member who joined in the chosen year, including months that
            // were left out of the list because they were empty.
            YearlyTotal = janModel.Count + febModel.Count + marchModel.Count + aprilModel.Count +
                mayModel.Count + juneModel.Count + julyModel.Count + augModel.Count + septModel.Count +
                octModel.Count + novModel.Count + decModel.Count;

        }




    }
}
