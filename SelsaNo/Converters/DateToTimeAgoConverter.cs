using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// "just now", "5 minutes ago", "3 hours ago", "2 days ago"; older dates as "MMM dd yyyy".
    /// </summary>
    public class DateToTimeAgoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            var elapsed = DateTime.Now - date;
            if (elapsed.TotalMinutes < 1)
                return "just now";
            if (elapsed.TotalHours < 1)
                return Ago((int)elapsed.TotalMinutes, "minute");
            if (elapsed.TotalDays < 1)
                return Ago((int)elapsed.TotalHours, "hour");
            if (elapsed.TotalDays < 30)
                return Ago((int)elapsed.TotalDays, "day");
            return date.ToString("MMM dd yyyy", culture);
        }

        private static string Ago(int count, string unit)
        {
            return $"{count} {unit}{(count == 1 ? "" : "s")} ago";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
