/*
 * Combines bound values into one boolean, like a logical AND: true only when none is a false bool,
 * a zero long, an empty string or null; ConvertBack throws.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    public class AndMulticonverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An empty array gives true, since All holds when there is nothing to test; only a
            // boxed long zero counts as zero, so an int 0 passes.
            return values.All(v => !IsFalseOrEmpty(v));
        }

        private bool IsFalseOrEmpty(object val)
        {
            return (val is bool && (bool)val == false) || (val is long && (long)val == 0) || (val is string && (string)val == string.Empty) || val == null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
