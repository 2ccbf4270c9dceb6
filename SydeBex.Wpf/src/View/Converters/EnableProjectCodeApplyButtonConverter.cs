/*
 * Enables the project-code apply button only when the first bound value is true and the second is
 * false. If either value is missing or not a bool, the button stays disabled.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    public class EnableProjectCodeApplyButtonConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var orgCode = values[0] as bool?;
            var proCode = values[1] as bool?;
            // Values that are not bools, such as an unset binding, become null through "as" and
            // fall through to false.
            if (orgCode.HasValue && proCode.HasValue)
            {
                if (orgCode == true && proCode != true)
                {
                    return true;
                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
