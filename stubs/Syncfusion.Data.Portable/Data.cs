// Stand-in for Syncfusion.Data.Portable: a group of grid rows and the comparer that orders groups.
using System.Collections.Generic;

namespace Syncfusion.Data
{
    public class Group
    {
        public object Key { get; set; }
    }

    /// <summary>Orders the groups of the column PropertyName; Comparer is given Group objects.</summary>
    public class SortComparer
    {
        public IComparer<object> Comparer { get; set; }

        public string PropertyName { get; set; }
    }
}
