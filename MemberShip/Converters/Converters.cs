using System;
using System.Globalization;
using Xamarin.Forms;

namespace Membership.Converters
{
    /// <summary>Colours a border by its entry's focus: blue while focused, grey otherwise.</summary>
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Color.FromHex("#2196F3") : Color.FromHex("#CED3DA");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>CatalogListPage.xaml declares it as a resource; no binding uses it.</summary>
    public class BooleanToStringConverter
    {
    }

    /// <summary>CatalogListPage.xaml declares it as a resource; no binding uses it.</summary>
    public class IntToThicknessConverter
    {
    }
}
