// Stand-in for Syncfusion.SfListView.XForms: a ListView (rows of ViewCells, ItemTapped on a tap) with
// the layout settings the pages give it.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height
    }

    public class SfListView : Xamarin.Forms.ListView
    {
        public AutoFitMode AutoFitMode { get; set; }

        public bool IsStickyHeader { get; set; }

        public double ItemSize { get; set; }

        public Thickness ItemSpacing { get; set; }
    }
}
