/*
 * Runs the bound Command when an SfListView row is tapped, passing the tapped item as the
 * parameter. The tap handler is added when the behavior attaches and removed when it detaches.
 */
using System.Windows.Input;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace Membership.Behaviors
{
    /// <summary>Runs Command with the tapped row's item.</summary>
    public class SfListViewTapBehavior : Behavior<SfListView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfListViewTapBehavior), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(SfListView listView)
        {
            base.OnAttachedTo(listView);
            listView.ItemTapped += OnItemTapped;
        }

        protected override void OnDetachingFrom(SfListView listView)
        {
            // The handler comes off before the base detach, so the list no longer calls into this
            // behavior after it is removed.
            listView.ItemTapped -= OnItemTapped;
            base.OnDetachingFrom(listView);
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // With no command, or one whose CanExecute refuses the item, the tap does nothing.
            if (Command != null && Command.CanExecute(e.Item))
                Command.Execute(e.Item);
        }
    }
}
