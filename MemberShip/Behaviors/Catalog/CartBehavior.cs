using Xamarin.Forms;

namespace Membership.Behaviors.Catalog
{
    /// <summary>Attached to the member list page; the member list has no cart, so it adds nothing.</summary>
    public class CartBehavior : Behavior<ContentPage>
    {
    }
}
