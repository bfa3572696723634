/*
 * Turns a XAML resource name into an ImageSource read from the resources embedded in this same
 * assembly. The name must be the full manifest name.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip
{
    /// <summary>
    /// {local:ImageResource MemberShip.Image.x.png}: an image embedded in this assembly.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a Source the markup gives null, so no image is set.
            if (Source == null)
                return null;
            return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }
    }
}
