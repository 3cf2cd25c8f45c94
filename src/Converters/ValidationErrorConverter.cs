/*
 * For a label bound to a list of error messages: a value that is not a string sequence, or an
 * empty one, gives null; otherwise the first message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Shows the first validation error, or nothing.
    /// </summary>
    public class ValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable<string>)?.FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
