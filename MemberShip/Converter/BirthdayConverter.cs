/*
 * Binding converter that takes the year, month or day out of a compact date string by fixed
 * character positions, picked by the converter parameter; converting back always yields null.
 */
using System;
using Xamarin.Forms;

namespace MemberShip.Converter
{
    /// <summary>
    /// 생년월일 converter
    /// </summary>
    public class BirthdayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string jsonDate = (string)value;
            // A null parameter makes ToString throw, and any parameter other than Y, M or D
            // returns the string unchanged.
            string paramyd = parameter.ToString();
            
            if (paramyd == "Y")
            {
                jsonDate = jsonDate.Substring(0, 4);
            }
            else if (paramyd == "M")
            {
                // Example: "19900315" with parameter M gives "03"; a string too short for the
                // slice makes Substring throw ArgumentOutOfRangeException.
                jsonDate = jsonDate.Substring(4, 2);
            }
            else if (paramyd == "D")
            {
                jsonDate = jsonDate.Substring(6, 2);
            }

            return jsonDate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
