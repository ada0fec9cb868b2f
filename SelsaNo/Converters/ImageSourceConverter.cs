using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelsaNo.Converters
{
    /// <summary>
    /// A file name or web address becomes an ImageSource; an ImageSource passes through.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case ImageSource source:
                    return source;
                case string text when !string.IsNullOrWhiteSpace(text):
                    return Uri.TryCreate(text, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http")
                        ? ImageSource.FromUri(uri)
                        : ImageSource.FromFile(text);
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
