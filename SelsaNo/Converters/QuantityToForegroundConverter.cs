using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// White text on a filled (quantity above zero) button, otherwise the app's dark primary colour.
    /// </summary>
    public class QuantityToForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (System.Convert.ToInt32(value ?? 0, culture) > 0)
                return Color.White;
            return Application.Current != null && Application.Current.Resources.TryGetValue("PrimaryDarkColor", out var color)
                ? color
                : Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
