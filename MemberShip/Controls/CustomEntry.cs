/*
 * Defines an Entry with a bindable HasBorder flag, true unless set otherwise, and a margin of 2
 * set in the constructor; nothing in this class reads the flag itself.
 */
using Xamarin.Forms;

namespace MemberShip.Controls
{
    public class CustomEntry : Entry
    {
        public bool HasBorder
        {
            get
            {
                return (bool)GetValue(HasBorderProperty);
            }
            set
            {
                SetValue(HasBorderProperty, value);
            }
        }

        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder),
                typeof(bool),
                typeof(CustomEntry),
                true);

        public CustomEntry()
        {
            // One value sets the same margin on all four sides.
            this.Margin = 2;
        }
    }
}
