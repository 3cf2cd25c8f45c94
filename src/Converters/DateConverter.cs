using System;
using System.Globalization;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Formats a date with the format given as the parameter.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString(parameter as string ?? "dd MMM yyyy", culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
