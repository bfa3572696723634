/*
 * Shows a yearly member report in a data grid, lets the user export that grid to PDF, and closes
 * the modal on cancel. Export renders the grid with all columns fitted to one page width, writes
 * it to a memory stream and hands that stream to a platform save service picked at runtime. A
 * comparer orders grid groups by month by parsing each group key as a full English month name.
 */
using Membership.ViewModels;
using Membership.Models;
using Syncfusion.Data;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.Exporting;
using Syncfusion.Pdf;
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Membership.ViewModels.SaveYearlyReport1ViewModel;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveYearlyReportPage1 : ContentPage
    {

        SaveYearlyReport1ViewModel _viewModel;

        bool isExporting;

        public SaveYearlyReportPage1()
        {
            InitializeComponent();
        }
        public SaveYearlyReportPage1(string _yearToDisplayStr, List<YearlyMbrWithMonthNbr> _YearlyMemberList)
        {
            InitializeComponent();
            string _msgErrHdr = "We apologize but an error has occurred in our application.\n" +
            "We are currently working on the problem.\n" +
            "Please try again later.";

            try
            {
                // The view model receives Navigation and the grid itself. If its constructor
                // throws, neither field nor BindingContext is assigned and only the alert is
                // shown.
                BindingContext = _viewModel = new SaveYearlyReport1ViewModel(Navigation, dataGrid, _yearToDisplayStr, _YearlyMemberList);

            }
            catch (Exception ex)
            {
                DisplayAlert("Save Yearly Report Page", _msgErrHdr + "\n" + ex.Message, "OK");
            }

        }

        void SavePdf_Clicked(object sender, EventArgs e)
        {

            DataGridPdfExportingController pdfExport = new DataGridPdfExportingController();
            MemoryStream stream = new MemoryStream();
            PdfDocument document = pdfExport.ExportToPdf(dataGrid, new DataGridPdfExportOption { FitAllColumnsInOnePage = true });

            // The document is written into the stream before Close(true), which releases the
            // document.
            document.Save(stream);
            document.Close(true);
            // UWP resolves its own save interface; both paths receive the same file name, MIME
            // type and stream.
            if (Device.RuntimePlatform == Device.UWP)
                DependencyService.Get<ISaveWindowsPhone>().Save("DataGrid.pdf",
                "application/pdf",
                stream);
            else
                DependencyService.Get<ISave>().Save("DataGrid.pdf",
                "application/pdf",
                stream);

        }



        void Cancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }


    public class CustomComparer : IComparer<object>
    {
        public int Compare(object x, object y)
        {
            // Each argument must be a Group, or the cast throws.
            string monthX = ((Group)x).Key.ToString();
            string monthY = ((Group)y).Key.ToString();

            // ParseExact with "MMMM" throws FormatException for any key that is not a full month
            // name.
            var monthXDate = new { Month = monthX, Sort = DateTime.ParseExact(monthX.ToString(), "MMMM", CultureInfo.InvariantCulture) };

            int MonthXnbr = monthXDate.Sort.Month;

            var monthYDate = new { Month = monthY, Sort = DateTime.ParseExact(monthY.ToString(), "MMMM", CultureInfo.InvariantCulture) };

            int MonthYnbr = monthYDate.Sort.Month;

            // For keys "March" and "January", 3 against 1 returns 1, so January sorts first.
            if (MonthXnbr.CompareTo(MonthYnbr) > 0)
                return 1;
            else if (MonthXnbr.CompareTo(MonthYnbr) == -1)
                return -1;
            else
                return 0;

        }
    }
}
