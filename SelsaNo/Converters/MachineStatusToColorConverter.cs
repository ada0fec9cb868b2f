using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// Green for an "Online" machine, red for "Offline", grey for anything else.
    /// </summary>
    public class MachineStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((value as string)?.ToLowerInvariant())
            {
                case "online":
                    return Color.FromHex("#4CAF50");
                case "offline":
                    return Color.FromHex("#F44336");
                default:
                    return Color.Gray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
