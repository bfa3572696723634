using System;
using System.Globalization;
using Membership.Models;
using Xamarin.Forms;

namespace Membership
{
    /// <summary>
    /// Labels a pie slice from its point: with the parameter "Label" its name, else its value as a
    /// percentage.
    /// </summary>
    public class DataMarkerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ChartDataModel point))
                return value?.ToString();
            return parameter as string == "Label" ? point.Name : point.Value.ToString(culture) + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
