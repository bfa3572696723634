using Xamarin.Forms;

namespace Membership.Controls
{
    /// <summary>An entry drawn inside an SfBorder, which gives it its frame.</summary>
    public class BorderlessEntry : Entry
    {
    }
}
