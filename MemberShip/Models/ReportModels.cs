/*
 * Shapes member records for the yearly report screens and grouped lists. Month groups are built on
 * List or ObservableCollection, rows of the printable report are kept flat, and one type holds a
 * year for filtering.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Membership.Models
{
    /// <summary>A month's members, as one group of a grouped list.</summary>
    public class ItemGroup : List<Item>
    {
        /// <summary>
        /// The List constructor copies the given members into the group, so later changes to that
        /// list do not reach it.
        /// </summary>
        public ItemGroup(string monthName, List<Item> items) : base(items)
        {
            MonthName = monthName;
        }

        /// <summary>
        /// MonthName is get-only, set once by the constructor.
        /// </summary>
        public string MonthName { get; }
    }

    /// <summary>A month's members, as one group of the yearly report list.</summary>
    public class GroupedItemModel : ObservableCollection<Item>
    {
        /// <summary>
        /// Unlike ItemGroup, this group raises change notices, so members added after binding show
        /// up in the list.
        /// </summary>
        public string MonthName { get; set; }
        public string ShortName { get; set; }
    }

    /// <summary>A row of the printable yearly report; MonthJoind is the full month name the grid groups by.</summary>
    public class YearlyMbrWithMonthNbr
    {
        /// <summary>
        /// joinDate fills DayOfMonth and monthNameInt fills MonthNbr. MonthNbr gives the months a
        /// numeric order, since their full names would sort alphabetically.
        /// </summary>
        public YearlyMbrWithMonthNbr(string monthName, string joinDate, string memberName, int monthNameInt, string phone)
        {
            MonthJoind = monthName;
            DayOfMonth = joinDate;
            Name = memberName;
            MonthNbr = monthNameInt;
            PhonehNbr = phone;
        }

        public string MonthJoind { get; set; }
        public string DayOfMonth { get; set; }
        public string Name { get; set; }
        public int MonthNbr { get; set; }
        public string PhonehNbr { get; set; }
    }

    public class YearlyMember
    {
        public YearlyMember(string monthJoind, string dayOfMonth, string name)
        {
            MonthJoind = monthJoind;
            DayOfMonth = dayOfMonth;
            Name = name;
        }

        public string MonthJoind { get; set; }
        public string DayOfMonth { get; set; }
        public string Name { get; set; }
    }

    public class YearlyReportItem
    {
        public string MonthName { get; set; }
        public string MemberName { get; set; }
        public DateTime DateJoined { get; set; }
        /// <summary>
        /// MemberId is a long while Item.Id is an int, so copying an Id into it widens without
        /// loss.
        /// </summary>
        public long MemberId { get; set; }
        public Color MemberDisplayColor { get; set; }
        /// <summary>
        /// ReportItem holds the whole member record beside the display fields.
        /// </summary>
        public Item ReportItem { get; set; }
        public double LblFontSize { get; set; }
    }

    /// <summary>
    /// A report group that raises change notices, with MonthName as its month.
    /// </summary>
    public class GroupedReportItemsModel : ObservableCollection<YearlyReportItem>
    {
        public string MonthName { get; set; }
    }

    public class FilterYear
    {
        /// <summary>
        /// FYear holds the year as text.
        /// </summary>
        public string FYear { get; set; }
    }
}
