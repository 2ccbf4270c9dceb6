/*
 * Returns true when a grid row, given as the first bound value, matches any entry in the Excel
 * importer's shared ignored-row list, and false otherwise.
 */
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Utils;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    public class IgnoredRowIdentifyConverter : IMultiValueConverter
    {
        
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            var rows = ExcelImporterViewModel.IgnoredRows;
            var currentRow = value[0];
            // A null ignored list or a null row yields false instead of throwing.
            if (rows == null || currentRow == null)
            {
                return false;
            }
            // This is a linear scan, so each conversion makes one IsObjectEqual call per ignored
            // row until a match is found.
            if (rows.Any(x => CollectionUtils.IsObjectEqual(currentRow, x)))
            {
                return true;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
