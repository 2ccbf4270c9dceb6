using System;
using System.Globalization;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    /// <summary>
    /// Shows a UTC time from the API as local date and time in the current culture.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime().ToString("g", culture ?? CultureInfo.CurrentCulture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
