/*
 * Backs a pie chart page that carries no chart data of its own. It sets the page title and
 * close-button caption, stores the navigation and the optional calling view model, and lets
 * CloseChartCommand pop the modal page through that navigation.
 */
using Membership.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace Membership.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ChartGeneralPiePageViewModel : BaseViewModel
    {
        #region constructor
        /// <summary>
        /// cspVM is optional, so CSPVM is null unless supplied; fields are set directly rather than
        /// through SetProperty.
        /// </summary>
        public ChartGeneralPiePageViewModel(INavigation _navigation, ChartSelectionPageViewModel cspVM = null)
        {
            navigation = _navigation;
            CSPVM = cspVM;

            Title = "Pie Chart";
            closeChartButtonText = "Close";
        }
        #endregion

        #region properties and commands

        INavigation navigation;
        public INavigation Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
            }
        }

        public ChartSelectionPageViewModel CSPVM { get; set; }          // this is the calling ViewModel if this page is invoked from the CSPVM.    <== NOT USED FOR THIS CALLING PAGE!

        string closeChartButtonText;
        public string CloseChartButtonText
        {
            get => closeChartButtonText;
            set
            {
                SetProperty(ref closeChartButtonText, value);
            }
        }

        Command closeChartCommand;
        public Command CloseChartCommand
        {
            // Built once on first access and reused afterwards.
            get => closeChartCommand ?? (closeChartCommand = new Command(CloseButtonClicked));
        }
        /// <summary>
        /// async void: a failure in PopModalAsync is not passed back to the command's caller.
        /// </summary>
        private async void CloseButtonClicked(object obj)
        {
            await Navigation.PopModalAsync();
        }
        #endregion
    }
}
