// Stand-in for Syncfusion.SfDataGrid.XForms: a grid that holds its rows, columns, grouping and sort
// comparers (read by the PDF export stand-in) but draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer
    {
        None,
        Star
    }

    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfDataGrid), null);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AutoGenerateColumns { get; set; } = true;

        public ColumnSizer ColumnSizer { get; set; }

        public ObservableCollection<GridTextColumn> Columns { get; } = new ObservableCollection<GridTextColumn>();

        public ObservableCollection<GroupColumnDescription> GroupColumnDescriptions { get; } = new ObservableCollection<GroupColumnDescription>();

        public ObservableCollection<SortComparer> SortComparers { get; } = new ObservableCollection<SortComparer>();

        /// <summary>Columns are not Elements, so the grid hands them its binding context for their headers.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var column in Columns)
                SetInheritedBindingContext(column, BindingContext);
        }
    }

    public class GridTextColumn : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridTextColumn), null);

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>The name of the row property the column shows.</summary>
        public string MappingName { get; set; }
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
    }
}
