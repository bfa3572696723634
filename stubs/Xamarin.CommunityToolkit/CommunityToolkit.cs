// Stand-in for Xamarin.CommunityToolkit: the Expander the pages use and the snack bar types App.xaml.cs names.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((Expander)b).Update());

        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).Update());

        View _content;

        public Expander()
        {
            Spacing = 0;
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public View Header
        {
            get { return (View)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public DataTemplate ContentTemplate { get; set; }

        void Update()
        {
            Children.Clear();
            if (Header == null)
                return;
            if (Header.GestureRecognizers.Count == 0)
                Header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
            Children.Add(Header);
            if (IsExpanded && ContentTemplate != null)
            {
                _content = _content ?? (View)ContentTemplate.CreateContent();
                Children.Add(_content);
            }
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public Color Foreground { get; set; }

        public string Message { get; set; }
    }

    public class SnackBarOptions
    {
        public MessageOptions MessageOptions { get; set; }

        public Color BackgroundColor { get; set; }

        public TimeSpan Duration { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigableElementExtensions
    {
        /// <summary>
        /// This stub shows the message as a plain alert, ignoring colours and duration, and yields
        /// true once it is dismissed; the toolkit shows a snack bar instead.
        /// </summary>
        public static Task<bool> DisplaySnackBarAsync(this Page page, SnackBarOptions options)
        {
            return page.DisplayAlert(null, options.MessageOptions.Message, null).ContinueWith(t => true);
        }
    }
}
