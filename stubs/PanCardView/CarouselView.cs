// Stand-in for PanCardView: the carousel lays out one view per item from its ItemTemplate.
using System.Collections;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Lays out every item at once in a stack; PanCardView shows one card at a time, moved by
    /// swiping.
    /// </summary>
    public class CarouselView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int SelectedIndex { get; set; } = -1;
    }
}

namespace PanCardView.Extensions
{
    static class Placeholder
    {
    }
}
