/*
 * Holds the browsable member list, kept sorted by Joined with the newest first. LoadItemsCommand
 * replaces the list from DataStore, and the IsBusy flag blocks overlapping loads. New members
 * arrive as "AddItem" messages from AddNewItemPage. Each one has its null dates replaced by a
 * placeholder and its text fields trimmed, then it is shown at once, saved, and removed again if
 * the save fails.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using Membership.Models;
using Membership.Views;

namespace Membership.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Browse Members";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            // The message name and the AddNewItemPage sender type must match what the sender
            // publishes, or this handler never runs. Subscribing with this as the subscriber ties
            // the handler to this view model instance.
            MessagingCenter.Subscribe<AddNewItemPage, Item>(this, "AddItem", async (obj, item) =>
            {
                //get rid of placeholder values for dates in the model
                if (item.ZionBaptismDate == null)
                {
                    // Null dates become 0001-01-01, the same value ItemDetailViewModel treats as
                    // blank when showing the baptism date.
                    item.ZionBaptismDate = DateTime.Parse("0001-1-1");
                }
                if (item.DOB == null)
                {
                    item.DOB = DateTime.Parse("0001-1-1");
                }
                if (item.SpouseDOB == null)
                {
                    item.SpouseDOB = DateTime.Parse("0001-1-1");
                }
                if (item.FinalClassDate == null)
                {
                    item.FinalClassDate = DateTime.Parse("0001-1-1");
                }
                if (item.CelebrationDate == null)
                {
                    item.CelebrationDate = DateTime.Parse("0001-1-1");
                }
                if (item.FollowUpDate == null)
                {
                    item.FollowUpDate = DateTime.Parse("0001-1-1");
                }
                // Each text field is trimmed only when non-null, so null fields stay null rather
                // than becoming empty strings.
                if (item.BirthCity != null)
                {
                    item.BirthCity = item.BirthCity.Trim();
                }
                if (item.BirthCountry != null)
                {
                    item.BirthCountry = item.BirthCountry.Trim();
                }
                if (item.BirthState != null)
                {
                    item.BirthState = item.BirthState.Trim();
                }
                if (item.CellPhone != null)
                {
                    item.CellPhone = item.CellPhone.Trim();
                }
                if (item.Comments != null)
                {
                    item.Comments = item.Comments.Trim();
                }
                if (item.Email != null)
                {
                    item.Email = item.Email.Trim();
                }
                if (item.EmergContactName != null)
                {
                    item.EmergContactName = item.EmergContactName.Trim();
                }
                if (item.EmergContactPhone != null)
                {
                    item.EmergContactPhone = item.EmergContactPhone.Trim();
                }
                if (item.FirstName != null)
                {
                    item.FirstName = item.FirstName.Trim();
                }
                if (item.FollowUpName != null)
                {
                    item.FollowUpName = item.FollowUpName.Trim();
                }
                if (item.FormerChurch != null)
                {
                    item.FormerChurch = item.FormerChurch.Trim();
                }
                if (item.FormerChurchCity != null)
                {
                    item.FormerChurchCity = item.FormerChurchCity.Trim();
                }
                if (item.FormerChurchState != null)
                {
                    item.FormerChurchState = item.FormerChurchState.Trim();
                }
                if (item.FormerPastor != null)
                {
                    item.FormerPastor = item.FormerPastor.Trim();
                }
                if (item.LastName != null)
                {
                    item.LastName = item.LastName.Trim();
                }
                if (item.MiddleName != null)
                {
                    item.MiddleName = item.MiddleName.Trim();
                }
                if (item.Occupation != null)
                {
                    item.Occupation = item.Occupation.Trim();
                }



                // The item is shown and sorted before the save finishes, then sorted again
                // afterward; if the save fails, it is taken off the list again.
                Items.Add(item);
                SortItemsByDateDescending();

                try
                {
                    // Turning a false result into an exception sends both a rejected save and a
                    // thrown error through the same remove-and-alert path, and the alert shows the
                    // exception message.
                    if (!await DataStore.AddItemAsync(item))
                        throw new InvalidOperationException("The member was not saved.");
                }
                catch (Exception ex)
                {
                    Items.Remove(item);
                    await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
                }
                // Re-sorting here runs whether or not the member was removed, so the list ends up
                // ordered either way.
                SortItemsByDateDescending();


            });
        }

        /// <summary>
        /// The order is fixed by rebuilding Items. The sorted result is copied into an array before
        /// Clear, because a lazy query over Items would be empty once the collection is cleared.
        /// Any exception is swallowed, and Items keeps whatever it held at that point.
        /// </summary>
        private void SortItemsByDateDescending()
        {
            try
            {
                var sortedMembers = Items.OrderByDescending(m => m.Joined).ToArray();
                Items.Clear();
                foreach (Item item in sortedMembers)
                {
                    Items.Add(item);
                }

            }
            catch (Exception)
            {
            }
        }





        /// <summary>
        /// A call made while a load is in progress returns at once. The finally block resets IsBusy
        /// even when the fetch throws, so a failed load does not block later ones.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The list is cleared before the fetch, so if the fetch fails it stays empty and
                // the error is shown.
                Items.Clear();
                // Sorting happens before any item is added, so the list fills in newest-first
                // order.
                var sortedMembers = (await DataStore.GetItemsAsync(true)).OrderByDescending(m => m.Joined).ToArray();
                foreach (Item item in sortedMembers)
                {

                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
