using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// A count and the word in the parameter: 1 → "1 item", 3 → "3 items".
    /// </summary>
    public class PluralConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = System.Convert.ToInt32(value ?? 0, culture);
            var word = parameter as string ?? "item";
            return $"{count} {word}{(count == 1 ? "" : "s")}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
