// Stand-in for FFImageLoading.Forms: CachedImage is a plain Image with the loader's settings.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Settings are only stored here; the library applies them when it loads.
    /// </summary>
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }

        public int RetryDelay { get; set; }

        public bool FadeAnimationForCachedImages { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
