using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// True when the quantity is above zero.
    /// </summary>
    public class QuantityToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value ?? 0, culture) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
