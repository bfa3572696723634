using System;
using Xamarin.Forms;

namespace MemberShip.Converter
{
    /// <summary>
    /// 0 제거
    /// </summary>
    public class StringToDecimalConverter : IValueConverter
    {
        /// <summary>
        /// A numeric string is reformatted, so "00150.0" becomes "150". A non-number is returned
        /// unchanged. The cast throws if the value is not a string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = (string)value;
            double dValue = 0;
            bool result;
            result = double.TryParse(strValue, out dValue);

            // When the parse fails, dValue is 0, which is why the result flag guards the
            // reassignment.
            if(result == true)
                strValue = dValue.ToString();

            return strValue;
        }

        /// <summary>
        /// Conversion goes one way only, so this returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
