/*
 * Reads the first-name and last-name entries, trims them, and opens a FilteredItemsPage with both
 * values. Navigation happens only if at least one name is non-blank.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchCriteriaPage : ContentPage
    {
        public SearchCriteriaPage()
        {
            InitializeComponent();
        }

        private async void OnSearchButtonClicked(object sender, EventArgs e)
        {
            // Both start empty so the Trim calls below never run on null when an entry's Text is
            // null or whitespace-only.
            string firstName = string.Empty;
            string lastName = string.Empty;

            if (!string.IsNullOrWhiteSpace(this.firstName.Text))
            {
                firstName = this.firstName.Text;
            }
            if (!string.IsNullOrWhiteSpace(this.lastName.Text))
            {
                lastName = this.lastName.Text;
            }

            firstName = firstName.Trim();
            lastName = lastName.Trim();

            // Both names blank means there is nothing to search by, so the tap does nothing.
            if (firstName == string.Empty && lastName == string.Empty)
            {
                return;
            }

            await Navigation.PushAsync(new FilteredItemsPage(firstName, lastName));
        }
    }
}
