// Stand-in for Syncfusion.SfGridConverter.XForms: exports an SfDataGrid to a PdfDocument, one line
// per row (the columns' values, three spaces apart), rows under a caption per group when the grid groups.
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Data;
using Syncfusion.Pdf;

namespace Syncfusion.SfDataGrid.XForms.Exporting
{
    public class DataGridPdfExportOption
    {
        /// <summary>
        /// ExportToPdf never reads this option, so every export has the same one-text-line-per-row
        /// layout. In the library, true shrinks the columns so that all of them fit on one page
        /// width.
        /// </summary>
        public bool FitAllColumnsInOnePage { get; set; }
    }

    public class PdfHeaderFooterEventArgs
    {
        public PdfPage PdfPage { get; internal set; }

        public PdfDocumentTemplate PdfDocumentTemplate { get; internal set; }
    }

    public delegate void PdfHeaderFooterEventHandler(object sender, PdfHeaderFooterEventArgs e);

    public class DataGridPdfExportingController
    {
        public event PdfHeaderFooterEventHandler HeaderAndFooterExporting;

        public PdfDocument ExportToPdf(SfDataGrid dataGrid, DataGridPdfExportOption option)
        {
            var document = new PdfDocument();
            HeaderAndFooterExporting?.Invoke(this, new PdfHeaderFooterEventArgs { PdfPage = new PdfPage(), PdfDocumentTemplate = document.Template });

            var columns = dataGrid.Columns.ToList();
            var rows = dataGrid.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            document.Lines.Add(string.Join("   ", columns.Select(c => c.HeaderText ?? c.MappingName)));

            string groupColumn = dataGrid.GroupColumnDescriptions.FirstOrDefault()?.ColumnName;
            if (groupColumn == null)
            {
                rows.ForEach(row => document.Lines.Add(Line(columns, row)));
                return document;
            }
            var groups = rows.GroupBy(row => Value(row, groupColumn)).Select(g => (Group: new Group { Key = g.Key }, Rows: g)).ToList();
            var comparer = dataGrid.SortComparers.FirstOrDefault(s => s.PropertyName == groupColumn)?.Comparer;
            if (comparer != null)
                groups.Sort((x, y) => comparer.Compare(x.Group, y.Group));
            foreach (var group in groups)
            {
                document.Lines.Add(group.Group.Key + " (" + group.Rows.Count() + ")");
                foreach (var row in group.Rows)
                    document.Lines.Add("    " + Line(columns, row));
            }
            return document;
        }

        static string Line(List<GridTextColumn> columns, object row)
        {
            return string.Join("   ", columns.Select(c => Value(row, c.MappingName)));
        }

        static string Value(object row, string property)
        {
            return row.GetType().GetProperty(property)?.GetValue(row)?.ToString() ?? "";
        }
    }
}
