using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// The quantity when above zero, otherwise "Add".
    /// </summary>
    public class QuantityToLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var quantity = System.Convert.ToInt32(value ?? 0, culture);
            return quantity > 0 ? quantity.ToString(culture) : "Add";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
