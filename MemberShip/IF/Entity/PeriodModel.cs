using MemberShip.ViewModel;

namespace MemberShip.IF.Entity
{
    /// <summary>
    /// One row of the year or month list: its value and whether its check mark shows.
    /// </summary>
    public class PeriodModel : BaseViewModel
    {
        bool _isVisible;

        public string idx { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; OnPropertyChanged(); }
        }
    }

    public class YearModel : PeriodModel
    {
    }

    public class MonthModel : PeriodModel
    {
    }
}
