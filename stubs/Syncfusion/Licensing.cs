// Stand-in for Syncfusion.Licensing: the app registers a key at start. This registers nothing and
// unlocks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
