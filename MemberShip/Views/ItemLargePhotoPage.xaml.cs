/*
 * Shows a page bound to the item detail view model it receives, and reports any failure while
 * setting that binding in an alert.
 */
using Membership.ViewModels;

using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemLargePhotoPage : ContentPage
    {
        ItemDetailViewModel viewModel;

        public ItemLargePhotoPage(ItemDetailViewModel viewModel)
        {
            InitializeComponent();

            string strMsg00 = "We apologize but an error has occurred in our application.\nWe are currently working on the problem.\nPlease try again later.";
            try
            {
                // The field and the BindingContext hold the same instance, so the XAML bindings
                // and this class share one view model.
                BindingContext = this.viewModel = viewModel;
            }
            catch (Exception ex)
            {
                // The alert text is the fixed apology, a newline, then the exception message.
                DisplayAlert("ItemLargePhotoPage", strMsg00 + "\n" + ex.Message, "OK");
            }
        }
    }
}
