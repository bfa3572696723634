/*
 * Builds the side menu's entries, preselects the first, and passes each later selection to the
 * app's main page, which navigates by the entry's numeric id. An exception during setup is shown
 * to the user in an alert instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;
using Membership.Models;
namespace Membership.Views
{
    [DesignTimeVisible(false)]
    public partial class MenuPage : ContentPage
    {
        List<HomeMenuItem> menuItems;
        /// <summary>
        /// Looked up on every access; the as cast yields null when the current main page is not a
        /// MainPage.
        /// </summary>
        MainPage RootPage => Application.Current.MainPage as MainPage;
        public MenuPage()
        {
            
            InitializeComponent();
            String errorMsg = "We apologize but an error has occurred in our application." +
                              "\nWe are currently working on the problem." +
                              "\nPlease try again later.";
            try
            {
                menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.Browse, Title="Browse Members" },
                new HomeMenuItem { Id = MenuItemType.About, Title="About Membership" },

                new HomeMenuItem { Id = MenuItemType.YearlyReport, Title="Yearly Report" },
                new HomeMenuItem { Id = MenuItemType.Charts, Title="Charts" },
                new HomeMenuItem { Id = MenuItemType.LogOut, Title="Log Out" }
                };
                ListViewMenu.ItemsSource = menuItems;

                // Set before the handler below is attached, so this preselection triggers no
                // navigation.
                ListViewMenu.SelectedItem = menuItems[0];
                ListViewMenu.ItemSelected += async (sender, e) =>
                {
                    // A cleared selection arrives as null, which would fail the cast below.
                    if (e.SelectedItem == null)
                        return;

                    // The MenuItemType value is passed on as its underlying integer.
                    int id = (int)((HomeMenuItem)e.SelectedItem).Id;
                    await RootPage.NavigateFromMenu(id);
                };
            }
            catch (Exception ex)
            {
                DisplayAlert("MenuPage", errorMsg + "\n" + ex.Message, "OK");
            }

          
        }
    }
}
