// Stand-in for Xamarin.Forms.PancakeView: a ContentView carrying the look properties the XAML sets.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Nothing here draws the corners, border or gradient, which the real PancakeView renders.
    /// </summary>
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }

        public Border Border { get; set; }

        public GradientStopCollection BackgroundGradientStops { get; set; } = new GradientStopCollection();
    }

    public class Border
    {
        public Color Color { get; set; }

        public int Thickness { get; set; }
    }

    public class GradientStop
    {
        public Color Color { get; set; }

        public float Offset { get; set; }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }
}
