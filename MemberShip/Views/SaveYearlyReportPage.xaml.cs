/*
 * Code-behind for a page that takes a year and a list of yearly members and shows them through a
 * SaveYearlyReportViewModel. The two-argument constructor builds that view model with the page's
 * Navigation and sets it as the binding context. If building it throws, an alert shows the
 * exception message. Cancel closes the page by popping the modal stack.
 */
using Membership.Models;
using Membership.Services;
using Membership.ViewModels;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using Syncfusion.Pdf;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveYearlyReportPage : ContentPage
    {
        #region MEMBER VARIABLES & PROPERTIES
        SaveYearlyReportViewModel _viewModel;
        #endregion

        #region CONSTRUCTOR(S)
        /// <summary>
        /// Creates no view model, so _viewModel stays null.
        /// </summary>
        public SaveYearlyReportPage()
        {
            InitializeComponent();
        }
        public SaveYearlyReportPage(String _yearToDisplayStr, List<YearlyMember> _YearlyMemberList)
        {
            InitializeComponent();
            String errorMsg_SaveYearlyReportPage = "We apologize but an error has occurred in our application.\n" +
                "We are currently working on the problem.\n" +
                "Please try again later.";
            try
            {
                BindingContext = _viewModel = new SaveYearlyReportViewModel(Navigation, 
                    _yearToDisplayStr, _YearlyMemberList);

            }
            catch (Exception e)
            {
                
                    // Not awaited, so construction finishes with no binding context while the
                    // alert is still open.
                    DisplayAlert("Save Yearly Report Page", errorMsg_SaveYearlyReportPage + "\n" + e.Message, "OK");
                
            }
        }
        #endregion

        #region BUTTON CLICK EVENT HANDLERS
        private void SavePdf_Clicked(object sender, EventArgs e)
        {
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Assumes the page was pushed modally; the pop is not awaited.
            Navigation.PopModalAsync();
        }
        #endregion
    }
}
