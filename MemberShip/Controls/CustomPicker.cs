using Xamarin.Forms;

namespace MemberShip.Controls
{
    /// <summary>
    /// A Picker carrying an image name for a renderer to draw. It defaults to empty, meaning no
    /// image, and binds one way.
    /// </summary>
    public class CustomPicker : Picker
    {
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        // Using a BindableProperty as the backing store for Image.
        // This enables animation, styling, binding, etc...
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(
              nameof(Image),
              typeof(string),
              typeof(CustomPicker),
              string.Empty,  // Initially No Image
              BindingMode.OneWay);

        public CustomPicker() : base()
        {
            // The same 2-unit margin as CustomEntry.
            this.Margin = 2;
        }
    }
}
