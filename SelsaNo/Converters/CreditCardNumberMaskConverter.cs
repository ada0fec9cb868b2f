using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// Shows only the last four digits of a card number: "**** **** **** 1234".
    /// </summary>
    public class CreditCardNumberMaskConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var digits = new string((value as string ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.Length <= 4)
                return digits;
            return "**** **** **** " + digits.Substring(digits.Length - 4);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
