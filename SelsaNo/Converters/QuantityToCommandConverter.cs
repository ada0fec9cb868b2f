using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// The command in the parameter while the quantity is above zero, otherwise no command.
    /// </summary>
    public class QuantityToCommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value ?? 0, culture) > 0 ? parameter as ICommand : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
