/*
 * Holds a yearly member list for display. The constructor stores the navigation and rebuilds the
 * given list as an observable collection of new YearlyMember objects, each made from an entry's
 * month joined, day of month and name, in the original order.
 */
using Membership.Models;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels
{
    [Preserve(AllMembers = true)]
    public class SaveYearlyReportViewModel
    {
        INavigation navigation;
        ObservableCollection<YearlyMember> yearlyMember;
        public INavigation Navigation
        {
            get
            {
                return this.navigation;
            }
            set
            {
                this.navigation = value;
            }
        }
        public ObservableCollection<YearlyMember> YearlyMemberCollection
        {
            get
            {
                return this.yearlyMember;
            }
            set
            {
                this.yearlyMember = value;
            }
        }
        public SaveYearlyReportViewModel()
        {
        }
        /// <summary>
        /// A null member list throws at Count; an empty list leaves an empty collection.
        /// </summary>
        public SaveYearlyReportViewModel(INavigation _navigation, string _yearToDisplayStr, List<YearlyMember> _YearlyMemberList)
        {
            this.navigation = _navigation;
            YearlyMemberCollection = new ObservableCollection<YearlyMember>();
            int MemberCount = _YearlyMemberList.Count;
            // Each entry becomes a new YearlyMember built from three of its fields.
            for (int i = 0; i < MemberCount; i++)
            {
                string _monthJoined = _YearlyMemberList[i].MonthJoind;
                string _dayOfMonth = _YearlyMemberList[i].DayOfMonth;
                string _name = _YearlyMemberList[i].Name;
                YearlyMemberCollection.Add(new YearlyMember(_monthJoined, _dayOfMonth, _name));
            }
        }
    }
}
