// Stand-in for Syncfusion.Core.XForms: SfBorder, a frame around one view with a bindable border
// colour, and OnPlatformOrientationThickness, a margin chosen by device kind and orientation.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}

namespace Syncfusion.XForms.Core
{
    /// <summary>
    /// The thickness is chosen once, when the page is built: portrait unless the main page is
    /// already wider than it is tall.
    /// </summary>
    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        public Thickness Desktop { get; set; }

        public Thickness PhoneLandscape { get; set; }

        public Thickness PhonePortrait { get; set; }

        public Thickness TabletLandscape { get; set; }

        public Thickness TabletPortrait { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            var page = Application.Current?.MainPage;
            bool landscape = page != null && page.Width > page.Height;
            if (Device.Idiom == TargetIdiom.Desktop)
                return Desktop;
            if (Device.Idiom == TargetIdiom.Tablet)
                return landscape ? TabletLandscape : TabletPortrait;
            return landscape ? PhoneLandscape : PhonePortrait;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
