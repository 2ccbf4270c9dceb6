/*
 * Keeps door template selection enabled unless both bound flags are explicitly false; a null array
 * also gives true.
 */
using System;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    public class DoorTemplateSelectionEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
                return true;

            // A value that is not a bool, such as an unset binding value, becomes null here and
            // counts as enabling. For example, (false, null) gives true and (false, false) gives
            // false.
            var primary = values[0] as bool?;
            var secondary = values[1] as bool?;
            if (primary == true || secondary == true)
                return true;
            if (primary == false && secondary == false)
                return false;
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
