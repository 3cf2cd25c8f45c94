using System;
using System.Globalization;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Turns a bound image URL (a ReactivePropertySlim, whose text is its value) into an image source.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var url = value?.ToString();
            return string.IsNullOrEmpty(url) ? null : ImageSource.FromUri(new Uri(url));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
