/*
 * Supplies fixed version and description text for the About page's bindings.
 */
namespace Membership.ViewModels.AboutUsUiKit
{
    public class AboutUsViewModel
    {
        public string ProductVersion { get; } = "1.0";

        public string ProductDescription { get; } =
            "Keeps the church's member records, with yearly reports and charts of who joined and when.";
    }
}
