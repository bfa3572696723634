/*
 * Shows a Xamarin.Forms page bound to an AddNewItemViewModel built from the page's navigation and
 * an optional CatalogPageViewModel, showing an alert with the exception message if building it
 * throws.
 */
using System;
using Membership.ViewModels;
using Membership.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddNewItemWithVMPage : ContentPage
  {
    private AddNewItemViewModel viewModel;

    public AddNewItemWithVMPage()
    {
      InitializeComponent();

      string ErrorMessage = "We apologize but an error has occurred in our application.\n" +
                    "We are currently working on the problem.\nPlease try again later.";

      // Null stands in for the catalog view model here. If the constructor throws, neither the
      // field nor BindingContext is assigned.
      try { BindingContext = viewModel = new AddNewItemViewModel(Navigation, null); }
      catch (Exception e) {
        DisplayAlert("AddNewItemPage", ErrorMessage + "\n" + e.Message, "OK");
      }
    }

    /// <summary>
    /// Same steps as above, but cpvm is passed to the view model.
    /// </summary>
    public AddNewItemWithVMPage(CatalogPageViewModel cpvm)
    {
      InitializeComponent();

      string ErrorMessage = "We apologize but an error has occurred in our application.\n" +
                      "We are currently working on the problem.\nPlease try again later.";

      try { BindingContext = viewModel = new AddNewItemViewModel(Navigation, cpvm );}
      catch (Exception e) {DisplayAlert("AddNewItemPage", ErrorMessage + "\n" + e.Message, "OK");}
    }
  }
}
