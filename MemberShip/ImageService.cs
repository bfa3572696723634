/*
 * Uploads an image stream as a new block blob in the "memberimages" container and returns the
 * blob's URI, or a fixed text if any step throws.
 */
using System;
using System.IO;
using Microsoft.Azure.Storage;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;

namespace Membership
{
    public class ImageService
    {
        //Upload picture to Blob Storage
        async public Task<string> UploadImageAsync(Stream imageToUpload)
        {
            string imageUrl = "Blank imageToUpload";

            try
            {
                var account = ConnectionString.GetConnectionString();

                var client = account.CreateCloudBlobClient();
                var container = client.GetContainerReference("memberimages");

                // Creates the container on first use so the upload below has somewhere to go.
                await container.CreateIfNotExistsAsync();


                // The GUID suffix gives each upload a new name, so earlier blobs are not
                // overwritten.
                var uniqueStorageName = "MainAct2" + Guid.NewGuid().ToString();


                var newBlob = container.GetBlockBlobReference(uniqueStorageName);

                await newBlob.UploadFromStreamAsync(imageToUpload);

                imageUrl = newBlob.Uri.ToString();
            }

            catch (Exception)
            {
                // Every exception ends here, so callers must check the returned text rather than
                // catch.
                imageUrl = "Image Not Found";
            }

            return imageUrl;
        }
    }


}
