/*
 * Builds a yearly member report from a list of members, keeps it in an observable collection for a
 * data grid, and exports that grid to a PDF whose page header shows the year and member count. The
 * save command writes the PDF by platform: through a dependency-service saver on UWP and WPF, or
 * as a file in the app data directory on Android and iOS, after which Android also opens the share
 * sheet. The share and browse commands use the same fixed file name in the app data directory, so
 * they rely on a file written by an earlier Android or iOS save. Storage permissions are checked
 * before each save, and successful actions close the modal page through Navigation.
 */
using Membership.Models;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.SfDataGrid.XForms.Exporting;
using System.Threading.Tasks;
using Syncfusion.SfDataGrid.XForms;
using System.Collections.Generic;
using System.IO;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels
{
    [Preserve(AllMembers = true)]
    public class SaveYearlyReport1ViewModel
    {
        INavigation navigation;
        SfDataGrid localDataGrid;
        ObservableCollection<YearlyMbrWithMonthNbr> yearlyMember;
        string title;
        string reportDate;
        string reportTitle;
        /// <summary>
        /// Set once from Title in the constructor and drawn by the header handler, so changing
        /// Title afterwards does not change the PDF header.
        /// </summary>
        string pdfHeader;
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
        public SfDataGrid LocalDataGrid
        {
            get
            {
                return this.localDataGrid;
            }
            set
            {
                this.localDataGrid = value;
            }
        }
        public ObservableCollection<YearlyMbrWithMonthNbr> YearlyMemberCollection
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
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string ReportDate { get => reportDate; set => reportDate = value; }
        public string ReportTitle { get => reportTitle; set => reportTitle = value; }

        public SaveYearlyReport1ViewModel()
        {
        }
        /// <summary>
        /// Example: year "2021" with 12 entries gives Title "2021: 12 Members" and ReportTitle "12
        /// Members for 2021". A null list throws at Count.
        /// </summary>
        public SaveYearlyReport1ViewModel(INavigation _navigation, SfDataGrid _localDataGrid, string _yearToDisplayStr, List<YearlyMbrWithMonthNbr> _YearlyMemberList)
        {
            this.navigation = _navigation;
            LocalDataGrid = _localDataGrid;
            int MemberCount = _YearlyMemberList.Count;
            this.Title = _yearToDisplayStr + ": " + MemberCount.ToString() + " Members";
            pdfHeader = this.Title;
            ReportDate = "Created: " + DateTime.Now.ToShortDateString();
            ReportTitle = _YearlyMemberList.Count.ToString() + " Members for " + _yearToDisplayStr;
            YearlyMemberCollection = new ObservableCollection<YearlyMbrWithMonthNbr>();
            // Builds a new YearlyMbrWithMonthNbr from each entry's fields and keeps the list
            // order.
            for (int i = 0; i < MemberCount; i++)
            {
                string _monthJoined = _YearlyMemberList[i].MonthJoind;
                string _dayOfMonth = _YearlyMemberList[i].DayOfMonth;
                string _name = _YearlyMemberList[i].Name;
                int _monthNbr = _YearlyMemberList[i].MonthNbr;
                string _phoneNbr = _YearlyMemberList[i].PhonehNbr;
                YearlyMemberCollection.Add(new YearlyMbrWithMonthNbr(_monthJoined, _dayOfMonth, _name, _monthNbr, _phoneNbr));
            }
        }
        Command savePdfCommand;
        public Command SavePdfCommand
        {
            // The command is created on first access and the same instance is returned afterwards.
            get { return savePdfCommand ?? (savePdfCommand = new Command(SavePdfClicked)); }
        }
        /// <summary>
        /// Exports the grid before any platform check, so the PDF is built even on platforms with
        /// no branch below; on those, nothing is written and the page stays open.
        /// </summary>
        async void SavePdfClicked(object obj)
        {
            string pdfFilename = "MembershipYearlyReport.pdf";
            string pdfFilePath;
            DataGridPdfExportingController pdfExport = new DataGridPdfExportingController();

            // The handler has to be attached before ExportToPdf, because the header is drawn while
            // the export runs.
            pdfExport.HeaderAndFooterExporting += new PdfHeaderFooterEventHandler(PdfExport_HeaderAndFooterExporting);
            

            MemoryStream stream = new MemoryStream();

            // FitAllColumnsInOnePage makes the grid's columns fit within one page width.
            PdfDocument pdfDocument = pdfExport.ExportToPdf(localDataGrid, new DataGridPdfExportOption() { FitAllColumnsInOnePage = true });
            // Writes the whole PDF into the memory stream; the writers below use ToArray, which
            // copies the full content regardless of the stream position left by Save.
            pdfDocument.Save(stream);
            pdfDocument.Close(true);

            // UWP and WPF close the page only when the save succeeded; Android closes it after
            // sharing, whatever the share result; iOS is a separate check that saves and then
            // closes.
            if (Device.RuntimePlatform == Device.UWP || Device.RuntimePlatform == Device.WPF)
            {
                if (await SaveToDesktopPdfFile(pdfFilename, stream))
                    await Navigation.PopModalAsync();
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                await SaveToPdfFile(pdfFilename, stream);
                pdfFilePath = Path.Combine(FileSystem.AppDataDirectory, pdfFilename);

                string shareTitle = "Share The PDF File";
                // Sharing needs the file on disk; if it is missing, an alert is shown and the page
                // stays open.
                if (!File.Exists(pdfFilePath))
                {
                    await App.Current.MainPage.DisplayAlert("Unabel to SharePdfFile", pdfFilePath + " does not exist", "OK");
                    return;
                }

                // if we are here, the PDF exists. Share it
                await SharePdfFile(shareTitle, pdfFilePath);
                // Reached even when SharePdfFile returned false, because its result is not checked
                // here.
                await Navigation.PopModalAsync();
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                await SaveToIosPdfFile(pdfFilename, stream);
                await Navigation.PopModalAsync();
            }
        }
        /// <summary>
        /// Returns false after showing an alert when the saver throws, and true otherwise.
        /// </summary>
        async Task<bool> SaveToDesktopPdfFile(string fileName, MemoryStream stream)
        {
            // The permission outcome is not inspected; the save is attempted either way.
            await CheckFileReadWriteAsync();
            // Added the desktop version
            try
            {
                // DependencyService.Get returns null when no implementation is registered. The
                // resulting exception is shown by the catch below, along with any save error.
                await DependencyService.Get<ISaveWindows>().Save(fileName, "application/pdf", stream);
            }
            catch (Exception)
            {
                await App.Current.MainPage.DisplayAlert("SaveToDesktopPdfFile", "Unable to save the file.", "OK");
                return false;
            }
            return true;
        }
        async Task SaveToPdfFile(string fileName, MemoryStream stream)
        {
            await CheckFileReadWriteAsync();
            // FileMode.Create replaces any existing file with this name, so each save overwrites
            // the previous report.
            string filePath = Path.Combine(FileSystem.AppDataDirectory, fileName);
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                var arraySize = stream.Length;
                // The cast to int limits the write to what an int length can hold; the array
                // length and stream length are the same value here.
                fileStream.Write(stream.ToArray(), 0, (int)arraySize);
            }
        }
        // I have no way to test the ios device. So I will just leave
        // a Save to file that works in Android.
        async Task SaveToIosPdfFile(string fileName, MemoryStream stream)
        {
            // Same steps as the Android writer: permission check, then overwrite the file in the
            // app data directory.
            await CheckFileReadWriteAsync();
            string filePath = Path.Combine(FileSystem.AppDataDirectory, fileName);
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                var arraySize = stream.Length;
                fileStream.Write(stream.ToArray(), 0, (int)arraySize);
            }
        }
        Command sharePdfCommand;
        public Command SharePdfCommand
        {
            get { return sharePdfCommand ?? (sharePdfCommand = new Command(SharePdfClicked)); }
        }
        /// <summary>
        /// Shows an alert confirming the file exists before sharing; the success alert and page
        /// close happen only when SharePdfFile returns true.
        /// </summary>
        async void SharePdfClicked(object obj)
        {
            // this is an easy way to get the AppDataDirectory and
            // provide a simple filename childPath to get a dynamically created
            // childPath.
            const string childPath = @"MembershipYearlyReport.pdf";
            string filePath = Path.Combine(FileSystem.AppDataDirectory, childPath);

            string shareTitle = "Share The PDF File";
            if (!File.Exists(filePath))
            {
                await App.Current.MainPage.DisplayAlert("Unabel to SharePdfFile", filePath + " does not exist", "OK");
                return;
            }
            // if we are here, the PDF exists
            await App.Current.MainPage.DisplayAlert("Attempting to Share", filePath + " does exist", "OK");

            if (!await SharePdfFile(shareTitle, filePath))
                return;
            await App.Current.MainPage.DisplayAlert("", "PDF shared", "OK");
            await Navigation.PopModalAsync();
        }
        /// <summary>
        /// A blank path returns false with an alert before any share attempt. Any exception from
        /// the share request is caught, turned into an alert in the finally block, and reported as
        /// false.
        /// </summary>
        async Task<bool> SharePdfFile(string shareTitle, string filePath)
        {
            bool bUnableToShare = false;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                await App.Current.MainPage.DisplayAlert("SharePdfFile", "Unable to share. No filename was provided.", "OK");
                return false;
            }
            try
            {
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = shareTitle,
                    File = new ShareFile(filePath)
                });
            }
            catch (Exception)
            {
                bUnableToShare = true;
            }
            finally
            {

                if (bUnableToShare == true)
                {
                    await App.Current.MainPage.DisplayAlert("SharePdfFile", "Unable to share filePath.", "OK");
                }
            }
            return !bUnableToShare;
        }

        // BROWSE
        Command browsePdfCommand;
        public Command BrowsePdfCommand
        {
            get { return browsePdfCommand ?? (browsePdfCommand = new Command(BrowseToPdfClicked)); }
        }
        /// <summary>
        /// Opens the saved report path; the confirmation alert and page close happen only when
        /// BrowseToPdfFile returns true.
        /// </summary>
        async void BrowseToPdfClicked(object obj)
        {
            // this is an easy way to get the AppDataDirectory and
            // provide a simple filename childPath to get a dynamically created
            // childPath.
            const string childPath = @"MembershipYearlyReport.pdf";
            string filePath = Path.Combine(FileSystem.AppDataDirectory, childPath);
            if (!await BrowseToPdfFile(filePath))
                return;
            await App.Current.MainPage.DisplayAlert("", "PDF browsed", "OK");
            await Navigation.PopModalAsync();
        }
        async Task<bool> BrowseToPdfFile(string filePath)
        {
            bool bUnableToBrowse = false;
            try
            {
                // The Uri is built inside the try, so a path that cannot form a Uri is handled the
                // same way as a failed open.
                await Browser.OpenAsync(new Uri(filePath), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                bUnableToBrowse = true;
            }
            finally
            {

                if (bUnableToBrowse == true)
                {
                    await App.Current.MainPage.DisplayAlert("BrowseToPdfFile", "Unable to browse to the file.", "OK");
                }
            }
            return !bUnableToBrowse;
        }

        /// <summary>
        /// Write permission is requested only when read permission ends up granted; the final
        /// status is discarded, so callers never learn the outcome.
        /// </summary>
        public async Task CheckFileReadWriteAsync()
        {
            var status = await CheckAndRequestPermissionAsync(new Permissions.StorageRead());
            if (status != PermissionStatus.Granted)
                return;
            status = await CheckAndRequestPermissionAsync(new Permissions.StorageWrite());
        }
        /// <summary>
        /// Checks the current status first and shows the permission prompt only when it is not
        /// already granted, returning whichever status results.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
         where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
                status = await permission.RequestAsync();

            return status;
        }
        /// <summary>
        /// Builds a header band 100 units high across the page's client width and draws pdfHeader
        /// in 16pt Times Roman at x = width/2 − 80, y = 0; for a width of 500 the text starts at x
        /// 170.
        /// </summary>
        void PdfExport_HeaderAndFooterExporting(object sender, PdfHeaderFooterEventArgs e)
        {
            float width = e.PdfPage.GetClientSize().Width;
            PdfPageTemplateElement header = new PdfPageTemplateElement(width, 100);
            PdfPageTemplateElement footer = new PdfPageTemplateElement(width, 100);
            PdfFont headerFont = new PdfStandardFont(PdfFontFamily.TimesRoman, 16);
            header.Graphics.DrawString(pdfHeader, headerFont, PdfBrushes.Black, new PointF((width / 2) - 80, 0));
            // Assigning the template's Top makes the header appear at the top of each exported
            // page.
            e.PdfDocumentTemplate.Top = header;
        }

        /// <summary>
        /// Contracts for platform savers looked up through DependencyService; of these,
        /// SaveToDesktopPdfFile resolves ISaveWindows.
        /// </summary>
        public interface ISave
        {
            void Save(string filename, string contentType, MemoryStream stream);
        }
        public interface ISaveWindows
        {
            Task Save(string filename, string contentType, MemoryStream stream);
        }
        public interface ISaveWindowsPhone
        {
            Task Save(string filename, string contentType, MemoryStream stream);
        }
    }
}
