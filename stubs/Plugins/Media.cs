// Stand-in for Plugin.Media: the stand-in phone has no camera, so no photo is ever taken.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public string Path { get; }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class MediaImplementation
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        /// <summary>Gives null, as a phone does when the user backs out of the camera.</summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult<MediaFile>(null);
        }
    }

    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }
}
