/*
 * Builds a year's membership report grouped by the month members joined, and hands the same year's
 * members to a save-report page. ExecuteLoadItemsCommand pulls every item from DataStore and keeps
 * those whose Joined year string equals YearToDisplayStr. It splits them into twelve month lists,
 * publishes one ItemGroup per non-empty month into Items in calendar order, then sets the yearly
 * count. CreatePdfCommand reruns the same year query and pushes the save page modally, and
 * selecting or tapping an item pushes its detail page on the stored INavigation.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Syncfusion.ListView.XForms;

using Membership.Models;
using Membership.Views;
using System.Linq;

namespace Membership.ViewModels
{
    public class GroupedYearlyReportViewModel : BaseViewModel
    {
        private Item _selectedItem;
        public ObservableCollection<ItemGroup> Items { get; private set; }
              = new ObservableCollection<ItemGroup>();

        private string yrTotalStr = "";
        public string YrTotalStr
        {
            // The getter always adds the label, so after loading twelve members the bound text
            // reads "Yearly Total: 12". Before any load it reads "Yearly Total: " followed by
            // nothing.
            get => "Yearly Total: " + yrTotalStr;
            set { SetProperty(ref yrTotalStr, value); }
        }

        Command createPdfCommand;
        public Command CreatePdfCommand
        {
            get => createPdfCommand ?? (createPdfCommand = new Command(CreatePdfClicked));
        }
        /// <summary>
        /// The items are queried again rather than taken from the month lists, so the report
        /// reflects DataStore at the moment of the tap. If the query fails, an alert is shown and
        /// no page is pushed.
        /// </summary>
        async void CreatePdfClicked(object obj)
        {
            List<Item> items;
            try
            {
                // The year is matched by comparing strings, so YearToDisplayStr must hold a plain
                // four-digit year such as the values in Years.
                items = (from m in await DataStore.GetItemsAsync(true)
                         where m.Joined.Year.ToString() == yearToDisplayStr
                         orderby m.Joined
                         select m).ToList();
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
                return;
            }

            List<YearlyMbrWithMonthNbr> mbrList = new List<YearlyMbrWithMonthNbr>();
            int monthInt;
            string monthName;
            DateTime dt;
            string name;
            string cellPhone;
            foreach (var item in items)
            {
                monthInt = item.Joined.Month;
                // The year and day here are used only to format the month name, and day 1 exists
                // in every month. For example, month 3 gives "March" in the current culture.
                dt = new DateTime(2020, monthInt, 1);
                monthName = dt.ToString("MMMM");
                name = item.FirstName + " " + item.LastName;
                cellPhone = item.CellPhone;

                // A member with no cell phone falls back to the main Phone. If both are empty, the
                // row carries that empty value.
                if (String.IsNullOrEmpty(cellPhone))
                    cellPhone = item.Phone;

                // The month number travels alongside its name, and the day is passed as a string
                // such as "3".
                mbrList.Add(new YearlyMbrWithMonthNbr(monthName, item.Joined.Day.ToString(), name, monthInt, cellPhone));
            }

            // The save page gets its own NavigationPage so that it has a navigation bar and stack
            // while shown modally.
            await Navigation.PushModalAsync(new NavigationPage(new SaveYearlyReportPage1(yearToDisplayStr, mbrList)));
        }

        private int yearlyTotal;
        public int YearlyTotal
        {
            get => yearlyTotal;
            set { SetProperty(ref yearlyTotal, value); }
        }
        private int yt;
        /// <summary>
        /// YT holds the same count as YearlyTotal. It is set first, and YrTotalStr is built from
        /// it.
        /// </summary>
        public int YT
        {
            get => yt;
            set { SetProperty(ref yt, value); }
        }

        public Command LoadItemsCommand { get; }
        public Command AddItemCommand { get; }
        public Command<Item> ItemTapped { get; }

        /// <summary>
        /// These twelve lists hold one month each of the current year's items. Each load replaces
        /// them.
        /// </summary>
        private List<Item> JanItemList = new List<Item>();
        private List<Item> FebItemList = new List<Item>();
        private List<Item> MarItemList = new List<Item>();
        private List<Item> AprItemList = new List<Item>();
        private List<Item> MayItemList = new List<Item>();
        private List<Item> JunItemList = new List<Item>();
        private List<Item> JulItemList = new List<Item>();
        private List<Item> AugItemList = new List<Item>();
        private List<Item> SepItemList = new List<Item>();
        private List<Item> OctItemList = new List<Item>();
        private List<Item> NovItemList = new List<Item>();
        private List<Item> DecItemList = new List<Item>();

        /// <summary>
        /// The picker's choice is held here. Loading and report building read yearToDisplayStr, not
        /// this value.
        /// </summary>
        public string SelectedYear
        {
            get => selectedYear;
            set { SetProperty(ref selectedYear, value); }
        }
        private string selectedYear = DateTime.Today.Year.ToString();

        /// <summary>
        /// Both year strings start at the current year, so the first load shows this year's
        /// members.
        /// </summary>
        private string yearToDisplayStr = DateTime.Today.Year.ToString();
        public string YearToDisplayStr
        {
            get => yearToDisplayStr;
            set { SetProperty(ref yearToDisplayStr, value); }
        }
        public List<string> Years { get; set; }


        #region Navigation
        public INavigation Navigation { get => navigation; set => navigation = value; }

        INavigation navigation;
        #endregion


        public GroupedYearlyReportViewModel(INavigation _navigation)
        {
            navigation = _navigation;

            yearlyTotal = 0;
            Title = "Yearly Report";
            // Unlike FilteredItemsViewModel, this load has no IsBusy guard, so calling it again
            // while a load is running starts a second query.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            ItemTapped = new Command<Item>(OnItemSelected);

            AddItemCommand = new Command(OnAddItem);

            Years = new List<string>();
            var thisYear = DateTime.Today.Year;
            // The picker list runs from 2018 up to and including the current year, so it gains one
            // entry each new year.
            for (int x = 2018; x <= thisYear; x++)
            {
                Years.Add(x.ToString());
            }
        }

        private void CreateItemsCollection()
        {
            Items.Add(new ItemGroup("January", new List<Item>()
            {
                new Item { Id = 1, LastName = "Ajanslast", FirstName = "Ajansfirst",  Joined = DateTime.Parse("1/3/2000")},
                new Item { Id = 1, LastName = "Smith", FirstName = "Anotherjan" ,  Joined = DateTime.Parse("1/3/2000")},
            }));

            Items.Add(new ItemGroup("March", new List<Item>()
            {
                new Item { Id = 1, LastName = "Amarslast", FirstName = "Onlymarsfirst" , Joined = DateTime.Parse("3/3/2000") },
            }));

            Items.Add(new ItemGroup("June", new List<Item>()
            {
                new Item { Id = 1, LastName = "Ajunslast", FirstName = "Ajunsfirst", Joined = DateTime.Parse("6/3/2000") },
                new Item { Id = 1, LastName = "Smith", FirstName = "Anotherjun" ,  Joined = DateTime.Parse("6/3/2000")},
                new Item { Id = 1, LastName = "Smithers", FirstName = "Junagain" ,  Joined = DateTime.Parse("6/3/2000")},
            }));
        }
        public async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;

            try
            {
                var items = (from m in await DataStore.GetItemsAsync(true)
                             where m.Joined.Year.ToString() == yearToDisplayStr
                             orderby m.Joined
                             select m).ToList();
                
                //Jan
                JanItemList.Clear();
                JanItemList = items.Where(x => x.Joined.Month == 1).ToList();

                //Feb
                FebItemList.Clear();
                FebItemList = items.Where(x => x.Joined.Month == 2).ToList();

                //Mar
                MarItemList.Clear();
                MarItemList = items.Where(x => x.Joined.Month == 3).ToList();

                //Apr
                AprItemList.Clear();
                AprItemList = items.Where(x => x.Joined.Month == 4).ToList();

                //May
                MayItemList.Clear();
                MayItemList = items.Where(x => x.Joined.Month == 5).ToList();

                //Jun
                JunItemList.Clear();
                JunItemList = items.Where(x => x.Joined.Month == 6).ToList();

                //Jul
                JulItemList.Clear();
                JulItemList = items.Where(x => x.Joined.Month == 7).ToList();

                //Aug
                AugItemList.Clear();
                AugItemList = items.Where(x => x.Joined.Month == 8).ToList();

                //Sep
                SepItemList.Clear();
                SepItemList = items.Where(x => x.Joined.Month == 9).ToList();

                //Oct
                OctItemList.Clear();
                OctItemList = items.Where(x => x.Joined.Month == 10).ToList();

                //Nov
                NovItemList.Clear();
                NovItemList = items.Where(x => x.Joined.Month == 11).ToList();

                //Dec
                DecItemList.Clear();
                DecItemList = items.Where(x => x.Joined.Month == 12).ToList();


                // Items is cleared only after all the month lists are built, so a DataStore
                // failure leaves the previous groups on screen.
                Items.Clear();

                // Empty months get no group, so a year with joins only in January and June shows
                // exactly two headers in that order.
                if (JanItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("January", JanItemList));
                }
                if (FebItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("February", FebItemList));
                }
                if (MarItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("March", MarItemList));
                }
                if (AprItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("April", AprItemList));
                }
                if (MayItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("May", MayItemList));
                }
                if (JunItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("June", JunItemList));
                }
                if (JulItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("July", JulItemList));
                }
                if (AugItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("August", AugItemList));
                }
                if (SepItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("September", SepItemList));
                }
                if (OctItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("October", OctItemList));
                }
                if (NovItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("November", NovItemList));
                }
                if (DecItemList.Count > 0)
                {
                    Items.Add(new ItemGroup("December", DecItemList));
                }

                // The total is the count of every item in the year, which equals the sum of all
                // the group sizes.
                YT = items.Count;
                YrTotalStr = YT.ToString();
                YearlyTotal = YT;
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void OnAppearing()
        {
            
        }

        /// <summary>
        /// Setting this both stores the selection and navigates, so binding a list's selection here
        /// opens the detail page directly.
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

        async void OnAddItem(object obj)
        {
            
        }

        async void OnItemSelected(Item item)
        {
            // A null selection returns early, which lets the view clear its selection without
            // triggering navigation.
            if (item == null)
                return;

            // This uses PushAsync and not a modal push, so it needs a Navigation that belongs to a
            // NavigationPage stack.
            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));
        }
    }
}
