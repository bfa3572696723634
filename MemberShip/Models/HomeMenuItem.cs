/*
 * Gives the menu's entries; MainPage.NavigateFromMenu casts an int to MenuItemType to choose a
 * page.
 */
namespace Membership.Models
{
    public enum MenuItemType
    {
        Browse,
        About,
        YearlyReport,
        Charts,
        LogOut
    }

    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }
        public string Title { get; set; }
    }
}
