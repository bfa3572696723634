/*
 * Runs a first/last-name search over every item from DataStore and fills Items for display. Exact
 * case-insensitive matches come first, newest Joined date first. They are followed by substring
 * matches whose Id is not already in the exact set. The command captures the names given to the
 * constructor, and IsBusy keeps loads from overlapping.
 */
using Membership.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Membership.ViewModels
{
    public class FilteredItemsViewModel : BaseViewModel
    {
        /// <summary>
        /// This is set to true once any non-blank name criterion is applied.
        /// </summary>
        public bool Searching;
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public string FNameSearch { get; set; }
        public string LNameSearch { get; set; }
        /// <summary>
        /// This is a plain auto-property, so assigning it raises no change notification of its own.
        /// </summary>
        public string MatchesCountStr { get; set; }
        public IList<Item> ExactItems { get; set; }
        public IList<Item> SimilarItems { get; set; }
        public FilteredItemsViewModel(string fName, string lName)
        {
            

            Title = "Search Results";
            FNameSearch = fName;
            LNameSearch = lName;
            
            Items = new ObservableCollection<Item>();

            // The lambda captures the constructor arguments, so later changes to FNameSearch or
            // LNameSearch do not alter what this command searches for.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand(fName, lName));
        }

        public async Task ExecuteLoadItemsCommand(string fName, string lName)
        {
            // A load that is already running makes this call return at once, so a refresh gesture
            // cannot start a second concurrent query.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Items.Clear();

                IEnumerable<Item> items = await DataStore.GetItemsAsync(true);

                //Return all records queried in a list EXACTLY matching search criteria
                var exactItems = from ei in items select ei;
                // A null or all-whitespace name skips its filter. If both names are blank, every
                // item counts as an exact match.
                if (fName != null && fName.Trim().Length > 0)
                {
                    Searching = true;
                    // Both sides are uppercased for a case-insensitive equality test. A null
                    // FirstName yields null, which never equals a given name.
                    exactItems = exactItems.Where(x => x.FirstName?.ToUpper() == fName.ToUpper());
                }
                if (lName != null && lName.Trim().Length > 0)
                {
                    Searching = true;
                    exactItems = exactItems.Where(x => x.LastName?.ToUpper() == lName.ToUpper());
                }

                exactItems = exactItems.OrderByDescending(m => m.Joined);
                // ToList runs the deferred query once here, so both Where filters and the ordering
                // apply together.
                ExactItems = exactItems.ToList<Item>();

                foreach (var exactItem in ExactItems)
                {
                    Items.Add(exactItem);
                }
                //End of Exact Items


                //Return all records queried in a list SIMILAR to search criteria
                var similarItems = from si in items select si;
                if (fName != null && fName.Trim().Length > 0)
                {
                    Searching = true;
                    // Null names become empty strings so that Contains can run. With "smi" as the
                    // last name, "Smith" and "Smithers" match here even though neither is an exact
                    // match.
                    similarItems = similarItems.Where(x => (x.FirstName ?? "").ToUpper().Contains(fName.ToUpper()));
                }
                if (lName != null && lName.Trim().Length > 0)
                {
                    Searching = true;
                    similarItems = similarItems.Where(x => (x.LastName ?? "").ToUpper().Contains(lName.ToUpper()));
                }

                similarItems = similarItems.OrderByDescending(m => m.Joined);
                SimilarItems = similarItems.Distinct().ToList<Item>();
                //End of Similar Items


                //Add only those similar items that are different from exact items
                foreach (var similarItem in SimilarItems)
                {
                    // Deduplication is by Id and not by reference. When both names are blank,
                    // every similar item is already in ExactItems, so nothing is added.
                    bool itemExists = false;
                    foreach (var exactItem in ExactItems)
                    {
                        if (similarItem.Id == exactItem.Id)
                        {
                            itemExists = true;
                            break;
                        }
                    }
                    if (!itemExists)
                    {
                        Items.Add(similarItem);
                    }
                }
                
                // This counts exact and similar-only results together, for example 2 exact plus 3
                // similar-only gives "5 Results".
                MatchesCountStr = Items.Count.ToString() + " Results";
                
            }
            catch (Exception ex)
            {
                // Any failure, including one from DataStore, is shown as an alert, and finally
                // still clears IsBusy.
                await App.Current.MainPage.DisplayAlert(Title, ex.Message, "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
