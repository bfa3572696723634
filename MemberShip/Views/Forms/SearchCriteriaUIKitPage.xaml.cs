/*
 * Builds a search-criteria page bound to a SearchCriteriaUIKitViewModel made from the page's
 * navigation and, optionally, a catalog view model; if that constructor throws, an alert shows a
 * fixed apology plus the exception message.
 */
using Membership.Controls;
using Membership.ViewModels.Catalog;
using Membership.ViewModels.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchCriteriaUIKitPage : ContentPage
    {

        /// <summary>
        /// Same instance as BindingContext; stays null when the view model constructor throws.
        /// </summary>
        SearchCriteriaUIKitViewModel viewModel;
        public SearchCriteriaUIKitPage()
        {
            InitializeComponent();
            string genericError = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";
            try
            {
                // Passes null where the other constructor passes the catalog view model.
                this.BindingContext = viewModel = new SearchCriteriaUIKitViewModel(this.Navigation, null);
            }
            catch (Exception ex)
            {
                // Reached only on failure, so BindingContext is never assigned here.
                this.DisplayAlert("SearchCriteriaPage", $"{genericError}\n{ex.Message}", "OK");
            }
        }

        public SearchCriteriaUIKitPage(CatalogPageViewModel cpvm)
        {
            InitializeComponent();
            string genericError = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";
            try
            {
                // Same flow, but the catalog view model is handed on.
                this.BindingContext = viewModel = new SearchCriteriaUIKitViewModel(this.Navigation, cpvm);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("SearchCriteriaPage", $"{genericError}\n{ex.Message}", "OK");
            }

        }
    }
}
