// Stand-in for Syncfusion.SfChart.XForms: a chart view that holds its title, legend, axes and series
// (bound values included) but draws nothing, so it cannot save an image of itself.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        /// <summary>
        /// These chart settings are plain properties here, so XAML bindings cannot target them. In
        /// the library, the chart's title, legend, axes and colour model are bindable properties.
        /// </summary>
        public ChartTitle Title { get; set; }

        public ChartLegend Legend { get; set; }

        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        public ChartColorModel ColorModel { get; set; }

        public Color AreaBackgroundColor { get; set; }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        /// <summary>The chart's parts are not Elements, so the chart hands them its binding context.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var parts = new BindableObject[] { Title, PrimaryAxis, PrimaryAxis?.Title, SecondaryAxis, SecondaryAxis?.Title, (SecondaryAxis as NumericalAxis)?.LabelStyle };
            foreach (var part in parts.Concat(Series).Where(p => p != null))
                SetInheritedBindingContext(part, BindingContext);
        }
    }

    public static class ChartExtensions
    {
        public static void SaveAsImage(this SfChart chart, string filename)
        {
            throw new NotSupportedException("The chart stand-in draws nothing, so " + filename + " cannot be saved.");
        }
    }

    public class ChartTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double FontSize { get; set; }

        public Color TextColor { get; set; }
    }

    /// <summary>
    /// Only three placements exist here. The library also docks the legend on the left.
    /// </summary>
    public enum LegendPlacement
    {
        Top,
        Bottom,
        Right
    }

    public enum ChartLegendOverflowMode
    {
        Scroll,
        Wrap
    }

    public class ChartLegend
    {
        public LegendPlacement DockPosition { get; set; }

        public ChartLegendOverflowMode OverflowMode { get; set; }

        public double IconHeight { get; set; }

        public double IconWidth { get; set; }

        public bool ToggleSeriesVisibility { get; set; }
    }

    public class ChartAxisTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartAxisTitle), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChartAxisTitle), Color.Default);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }

    public class ChartAxisLabelStyle : BindableObject
    {
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChartAxisLabelStyle), Color.Default);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string LabelFormat { get; set; }
    }

    public class ChartAxisTickStyle
    {
        public double TickSize { get; set; }
    }

    public class ChartLineStyle
    {
        public double StrokeWidth { get; set; }
    }

    public abstract class ChartAxis : BindableObject
    {
        public ChartAxisTitle Title { get; set; }

        public ChartAxisTickStyle MajorTickStyle { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public double AxisLineOffset { get; set; }

        public double PlotOffset { get; set; }

        public bool ShowMajorGridLines { get; set; } = true;
    }

    /// <summary>The pages bind the range to strings; the binding converts them to numbers.</summary>
    public class NumericalAxis : ChartAxis
    {
        public static readonly BindableProperty IntervalProperty =
            BindableProperty.Create(nameof(Interval), typeof(double), typeof(NumericalAxis), 0d);

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(NumericalAxis), double.NaN);

        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(NumericalAxis), double.NaN);

        public double Interval
        {
            get { return (double)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public ChartAxisLabelStyle LabelStyle { get; set; }

        public ChartLineStyle AxisLineStyle { get; set; }
    }

    /// <summary>
    /// Only two of the library's palettes exist here, so XAML naming any other palette fails to
    /// parse.
    /// </summary>
    public enum ChartColorPalette
    {
        Natural,
        TomatoSpectrum
    }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
    }

    public class ChartDataMarker
    {
        public Color MarkerBorderColor { get; set; }

        public double MarkerBorderWidth { get; set; }

        public Color MarkerColor { get; set; }

        public double MarkerHeight { get; set; }

        public double MarkerWidth { get; set; }

        public bool ShowLabel { get; set; } = true;

        public bool ShowMarker { get; set; }

        public DataTemplate LabelTemplate { get; set; }
    }

    /// <summary>A series of points read from ItemsSource by the XBindingPath and YBindingPath property names.</summary>
    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);

        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries), null);

        public static readonly BindableProperty XBindingPathProperty =
            BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries), null);

        public static readonly BindableProperty YBindingPathProperty =
            BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries), null);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string XBindingPath
        {
            get { return (string)GetValue(XBindingPathProperty); }
            set { SetValue(XBindingPathProperty, value); }
        }

        public string YBindingPath
        {
            get { return (string)GetValue(YBindingPathProperty); }
            set { SetValue(YBindingPathProperty, value); }
        }

        public bool EnableAnimation { get; set; }

        public bool EnableTooltip { get; set; }

        public ChartDataMarker DataMarker { get; set; }
    }

    public class ColumnSeries : ChartSeries
    {
    }

    /// <summary>Columns of the series stack on those of the series before it.</summary>
    public class StackingColumnSeries : ColumnSeries
    {
    }

    /// <summary>
    /// The library offers many legend icon shapes, such as rectangle and circle. This enum keeps
    /// only the series-type icon.
    /// </summary>
    public enum ChartLegendIcon
    {
        SeriesType
    }

    public class LineSeries : ChartSeries
    {
        public ChartLegendIcon LegendIcon { get; set; }

        public double StrokeWidth { get; set; }
    }

    /// <summary>
    /// The library can also group small pie slices by percentage or angle. Only grouping by value
    /// exists here.
    /// </summary>
    public enum PieGroupMode
    {
        Value
    }

    public class PieSeries : ChartSeries
    {
        public bool ExplodeOnTouch { get; set; }

        public PieGroupMode GroupMode { get; set; }

        public ChartColorModel ColorModel { get; set; }
    }

    public abstract class ChartBehavior
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public Color BackgroundColor { get; set; }
    }
}
