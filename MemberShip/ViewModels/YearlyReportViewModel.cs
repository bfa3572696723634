/*
 * Builds a year's membership report from the data store. Members whose join year matches the
 * chosen year are loaded, sorted by join date and split into twelve monthly arrays, which feed two
 * views of the same result. YearlyReportItems is a flat list: each month gives a heading row with
 * its count and then one row per member, and a grand-total row ends the list.
 * GroupedReportItemList holds one group per month, and each group's heading carries that month's
 * total. The string-argument constructor creates the collections and wires LoadItemsCommand to
 * ExecuteLoadItemsCommand, while the base-class IsBusy flag stops overlapping loads and any
 * failure is shown as an alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Membership.Models;
using Xamarin.Forms;

namespace Membership.ViewModels
{
    /// <summary>
    /// Gives the page the report rows, the selectable years and a few bindable values; the year,
    /// selected year and label size are set through SetProperty from the base class.
    /// </summary>
    public class YearlyReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds one group per month, January to December, and is refilled at the end of each load;
        /// each group's MonthName carries the month name and its count.
        /// </summary>
        public ObservableCollection<GroupedReportItemsModel> GroupedReportItemList { get; set; }
        /// <summary>
        /// Year whose members are reported, held as text and compared as a string against each
        /// member's Joined.Year.ToString(), so it must be in the same plain four-digit form to
        /// match anything.
        /// </summary>
        string yearToDisplayStr = "2018";
        /// <summary>
        /// Font size given to every member row; heading rows use 20 and the total row 17 instead.
        /// </summary>
        double memberLabelFontSize = 15;

        /// <summary>
        /// Sets only the year, to today's year as text; the collections and LoadItemsCommand are
        /// created by the other constructor.
        /// </summary>
        public YearlyReportViewModel()
        {
            yearToDisplayStr = DateTime.Today.Year.ToString();
        }

        /// <summary>
        /// Prepares everything a load needs: the empty result collections, the year picker list and
        /// the command that runs the load.
        /// </summary>
        public YearlyReportViewModel(string yearIdStr)
        {

            Title = "Yearly Report";
            // The same year string is kept in yearToDisplayStr, which the load filters on, and in
            // YearID.
            yearToDisplayStr = yearIdStr;
            YearID = yearIdStr;
            Items = new ObservableCollection<Item>();
            YearlyReportItems = new ObservableCollection<YearlyReportItem>();

            GroupedReportItemList = new ObservableCollection<GroupedReportItemsModel>();

            // Years runs from 2018 through the current year inclusive, one string per year, so
            // three years after 2018 it holds four entries.
            Years = new List<string>();
            for (int i = 2018; i <= DateTime.Today.Year; i++)
            {
                Years.Add(i.ToString());
            }

            // The lambda captures this constructor's yearIdStr, so every execution passes the same
            // string, though the filter itself reads yearToDisplayStr.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand(yearIdStr));
        }

        /// <summary>
        /// Reloads all report data by fetching every member and keeping those who joined in
        /// yearToDisplayStr, then rebuilding Items, YearlyReportItems and GroupedReportItemList in
        /// that order. The yearIdStr parameter is not read in the body, so the year compared is
        /// whatever YearToDisplayStr holds when the call runs.
        /// </summary>
        public async System.Threading.Tasks.Task ExecuteLoadItemsCommand(string yearIdStr)
        {

            // A call made while another load is still running returns at once, so overlapping
            // command runs cannot interleave their Clear and Add calls on the shared collections.
            if (IsBusy)
                return;

            // Set before the try so the finally block always clears it, even when the fetch
            // throws.
            IsBusy = true;
            try
            {
                // Both collections are emptied before refilling, so a repeated load replaces the
                // rows rather than appending to them.
                Items.Clear();
                YearlyReportItems.Clear();

                // GetItemsAsync(true) is awaited once. The year test compares Joined.Year as text
                // with yearToDisplayStr, and OrderBy sorts ascending by join date, so every
                // monthly array built below keeps its members in join order.
                foreach (var item in (await DataStore.GetItemsAsync(true))
                            .Where(x => x.Joined.Year.ToString() == yearToDisplayStr)
                            .OrderBy(m => m.Joined)
                            )
                {
                    Items.Add(item);
                }

                // These Where queries are lazy over Items; the ToArray calls below take fixed
                // snapshots, each holding only members whose Joined.Month equals that number, so a
                // member who joined in month 3 lands in item03.
                var monthItems01 = Items.Where(x => x.Joined.Month == 1);
                var monthItems02 = Items.Where(x => x.Joined.Month == 2);
                var monthItems03 = Items.Where(x => x.Joined.Month == 3);
                var monthItems04 = Items.Where(x => x.Joined.Month == 4);
                var monthItems05 = Items.Where(x => x.Joined.Month == 5);

                var monthItems06 = Items.Where(x => x.Joined.Month == 6);
                var monthItems07 = Items.Where(x => x.Joined.Month == 7);
                var monthItems08 = Items.Where(x => x.Joined.Month == 8);
                var monthItems09 = Items.Where(x => x.Joined.Month == 9);
                var monthItems10 = Items.Where(x => x.Joined.Month == 10);
                var monthItems11 = Items.Where(x => x.Joined.Month == 11);
                var monthItems12 = Items.Where(x => x.Joined.Month == 12);

                // Arrays are used because each month's Length is read for the headings and the
                // total, and the same array is then enumerated again to build the rows.
                Item[] item01 = monthItems01.ToArray();
                Item[] item02 = monthItems02.ToArray();
                Item[] item03 = monthItems03.ToArray();
                Item[] item04 = monthItems04.ToArray();
                Item[] item05 = monthItems05.ToArray();
                Item[] item06 = monthItems06.ToArray();
                Item[] item07 = monthItems07.ToArray();
                Item[] item08 = monthItems08.ToArray();
                Item[] item09 = monthItems09.ToArray();
                Item[] item10 = monthItems10.ToArray();
                Item[] item11 = monthItems11.ToArray();
                Item[] item12 = monthItems12.ToArray();

                // Cleared here rather than at the top, so a failed fetch leaves the previous
                // groups in place. A failure after this point leaves the list empty, because the
                // twelve groups are only added once all rows are built.
                GroupedReportItemList.Clear();
                // Group headings spell out the month and its count; a month with 4 members reads
                // "January total: 4".
                GroupedReportItemsModel glist01 = new GroupedReportItemsModel { MonthName = "January total: " + item01.Length.ToString() };
                GroupedReportItemsModel glist02 = new GroupedReportItemsModel { MonthName = "February total: " + item02.Length.ToString() };
                GroupedReportItemsModel glist03 = new GroupedReportItemsModel { MonthName = "March total: " + item03.Length.ToString() };
                GroupedReportItemsModel glist04 = new GroupedReportItemsModel { MonthName = "April total: " + item04.Length.ToString() };
                GroupedReportItemsModel glist05 = new GroupedReportItemsModel { MonthName = "May total: " + item05.Length.ToString() };

                GroupedReportItemsModel glist06 = new GroupedReportItemsModel { MonthName = "June total: " + item06.Length.ToString() };
                GroupedReportItemsModel glist07 = new GroupedReportItemsModel { MonthName = "July total: " + item07.Length.ToString() };
                GroupedReportItemsModel glist08 = new GroupedReportItemsModel { MonthName = "August total: " + item08.Length.ToString() };
                GroupedReportItemsModel glist09 = new GroupedReportItemsModel { MonthName = "September total: " + item09.Length.ToString() };
                GroupedReportItemsModel glist10 = new GroupedReportItemsModel { MonthName = "October total: " + item10.Length.ToString() };
                GroupedReportItemsModel glist11 = new GroupedReportItemsModel { MonthName = "November total: " + item11.Length.ToString() };
                GroupedReportItemsModel glist12 = new GroupedReportItemsModel { MonthName = "December total: " + item12.Length.ToString() };

                // mMonthName stays an empty string for member rows, so only heading rows show a
                // month label.
                string mMonthName;
                int totalItemCount = 1;
                mMonthName = "";
                string memberName;
                DateTime joinDate;
                long memberId;


                // Each month opens with a dark-blue heading row at size 20 whose MonthName is a
                // short month name and count, such as "Jan: 4". Its name is empty, MemberId is 0,
                // DateJoined is today and ReportItem is not set, which sets it apart from member
                // rows.
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Jan: " + item01.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item01)
                {
                    mMonthName = "";
                    // Full name is the first and last name joined by one space.
                    memberName = item.FirstName + " " + item.LastName;
                    // Names longer than 20 characters keep only their first 20, so a 26-character
                    // name loses its last 6 characters and a name of exactly 20 is kept whole.
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    // Each member gets two separate YearlyReportItem objects with equal values,
                    // one for the flat list and one for the month's group, so replacing a row in
                    // one list does not affect the other; both point to the original Item through
                    // ReportItem.
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist01.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }

                // Same heading shape as January; every month through December repeats this
                // heading-then-members pattern with its own array and group.
                YearlyReportItems.Add(new YearlyReportItem
                {
                    MonthName = "Feb: " + item02.Length.ToString(),
                    MemberName = "",
                    DateJoined = DateTime.Today,
                    MemberId = 0,
                    MemberDisplayColor = Color.DarkBlue,
                    LblFontSize = 20
                });

                foreach (Item item in item02)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist02.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }

                totalItemCount++;

                // March follows the same steps as January, with item03 feeding both the flat list
                // and glist03.
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Mar: " + item03.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item03)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist03.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Apr: " + item04.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item04)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist04.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "May: " + item05.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item05)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist05.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }

                totalItemCount++;

                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Jun: " + item06.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item06)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist06.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Jul: " + item07.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item07)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist07.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Aug: " + item08.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item08)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist08.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Sep: " + item09.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item09)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist09.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Oct: " + item10.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item10)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist10.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Nov: " + item11.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item11)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist11.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                YearlyReportItems.Add(new YearlyReportItem { MonthName = "Dec: " + item12.Length.ToString(), MemberName = "", DateJoined = DateTime.Today, MemberId = 0, MemberDisplayColor = Color.DarkBlue, LblFontSize = 20 });
                foreach (Item item in item12)
                {
                    mMonthName = "";
                    memberName = item.FirstName + " " + item.LastName;
                    if (memberName.Length > 20)
                        memberName = memberName.Substring(0, 20);
                    joinDate = item.Joined;
                    memberId = item.Id;
                    YearlyReportItems.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                    glist12.Add(new YearlyReportItem { MonthName = mMonthName, MemberName = memberName, DateJoined = joinDate, MemberId = memberId, MemberDisplayColor = Color.Black, ReportItem = item, LblFontSize = memberLabelFontSize });
                }
                // The grand total is the sum of all twelve array lengths and replaces any earlier
                // value of totalItemCount; 3 members in January, 2 in March and none elsewhere
                // give "Total: 5". Since every fetched member has a month from 1 to 12, this
                // equals Items.Count.
                totalItemCount = item01.Length + item02.Length + item03.Length + item04.Length;
                totalItemCount = totalItemCount + item05.Length + item06.Length + item07.Length + item08.Length;
                totalItemCount = totalItemCount + item09.Length + item10.Length + item11.Length + item12.Length;
                // The total row closes the flat list; it has the heading rows' colour and empty
                // fields but is set at size 17.
                YearlyReportItems.Add(new YearlyReportItem
                {
                    MonthName = "Total: " + totalItemCount.ToString(),
                    MemberName = "",
                    DateJoined = DateTime.Today,
                    MemberId = 0,
                    MemberDisplayColor = Color.DarkBlue,
                    LblFontSize = 17
                });


                // Groups are added in calendar order, including months with no members, so a
                // successful load always leaves exactly twelve groups.
                GroupedReportItemList.Add(glist01);
                GroupedReportItemList.Add(glist02);
                GroupedReportItemList.Add(glist03);
                GroupedReportItemList.Add(glist04);
                GroupedReportItemList.Add(glist05);

                GroupedReportItemList.Add(glist06);
                GroupedReportItemList.Add(glist07);
                GroupedReportItemList.Add(glist08);
                GroupedReportItemList.Add(glist09);
                GroupedReportItemList.Add(glist10);
                GroupedReportItemList.Add(glist11);
                GroupedReportItemList.Add(glist12);

            }
            catch (Exception ex)
            {
                // Any exception from fetching or building rows is shown in an alert titled with
                // the view model's Title and carrying the exception message; the collections stay
                // as far as they were filled.
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
            }
            finally
            {
                // This runs after success and after a failure alike, so IsBusy is always reset
                // and the command can run again.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Backing field for SelectedYear; the load does not read it.
        /// </summary>
        string selectedYear;

        /// <summary>
        /// Setting this does not start a reload; the next run of LoadItemsCommand filters on the
        /// new value.
        /// </summary>
        public string YearToDisplayStr
        {
            get { return yearToDisplayStr; }
            set { SetProperty(ref yearToDisplayStr, value); }
        }
        /// <summary>
        /// Members of the chosen year in join-date order; this is the source of the twelve monthly
        /// arrays.
        /// </summary>
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public ObservableCollection<YearlyReportItem> YearlyReportItems { get; set; }
        public string YearID { get; set; }
        /// <summary>
        /// Filled once, in the string constructor.
        /// </summary>
        public List<String> Years { get; set; }

        public string SelectedYear
        {
            get { return selectedYear; }
            set { SetProperty(ref selectedYear, value); }
        }

        /// <summary>
        /// Kept apart from memberLabelFontSize; rows built by the load take their size from that
        /// field and fixed values, not from this property.
        /// </summary>
        public double LblFontSize
        {
            get { return lblFontSize; }
            set { SetProperty(ref lblFontSize, value); }
        }
        double lblFontSize;
    }
}
