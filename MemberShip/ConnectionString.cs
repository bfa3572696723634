/*
 * Builds a storage account handle by parsing an HTTPS connection string assembled from the two
 * static fields below.
 */
using Microsoft.Azure.Storage;

namespace Membership
{
    public static class ConnectionString
    {
        public static CloudStorageAccount GetConnectionString()
        {
            return CloudStorageAccount.Parse($"DefaultEndpointsProtocol=https;AccountName={account};AccountKey={key}");
        }

        private static string account = "<storage-account-name>";
        private static string key = "<storage-account-key>";
    }
}
