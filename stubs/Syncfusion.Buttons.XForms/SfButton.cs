// Stand-in for Syncfusion.Buttons.XForms: the pages use SfButton as a button with a text and a command.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
    }
}
