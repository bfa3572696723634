/*
 * A Xamarin.Forms page shows one Item through an ItemDetailViewModel, either passed in or built
 * around a sample Item. A tap opens ItemLargePhotoPage. The view model is kept in a field so the
 * tap handler can pass the same instance on.
 */
using System;
using System.ComponentModel;

using Membership.ViewModels;
using Membership.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [DesignTimeVisible (false)]
    public partial class ItemDetailPage : ContentPage
    {
        ItemDetailViewModel viewModel;

        public ItemDetailPage(ItemDetailViewModel viewModel)
        {
            InitializeComponent();
            string msg = "We apologize but an error has occurred in our application.\n";
            msg += "We are currently working on the problem.\n";
            msg += "Please try again later.";
            try {
                // The chained assignment stores the view model in the field and makes it the
                // binding context in one statement.
                BindingContext = this.viewModel = viewModel;   
            }
            catch (Exception exc) {
                // On failure, the alert joins the fixed apology text and the exception message,
                // separated by a blank line.
                DisplayAlert ("ItemDetailPage", msg + "\n" + exc.Message, "OK");                
            }//end catch
        }//end of constructor with viewModel as parameter

        //===========================================
        public ItemDetailPage()
        {
            InitializeComponent();

            // The parameterless constructor binds a sample item whose Joined date is today.
            Item item = new Item
            {
                LastName = "Lastname1",
                FirstName = "Firstname1",
                Email = "Email1.com",
                Joined = DateTime.Today,
            };

            viewModel = new ItemDetailViewModel(item);
            BindingContext = viewModel;
        }//end of constructor with no parameters


        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // Pushing onto the navigation stack lets Back return to this page, which keeps the
            // same view model.
            await Navigation.PushAsync(new ItemLargePhotoPage(viewModel));
        }//end of OnTapGestureRecognizerTapped      
        //============================================  
    }//end of class ItemDetailPage
}//end of namespace Membership.Views
