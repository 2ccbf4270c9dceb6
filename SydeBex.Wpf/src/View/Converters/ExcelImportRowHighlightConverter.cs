/*
 * Flags a grid row for highlighting when its first bound value equals the header row currently
 * chosen in the shared Excel importer view model. The comparison goes through
 * CollectionUtils.IsObjectEqual.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.Converters
{
    class ExcelImportRowHighlightConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // The header row is read on each conversion, so a change only shows when the binding
            // re-evaluates.
            object headerRowInGrid = ExcelImporterViewModel.HeaderRowInGrid;
            if (CollectionUtils.IsObjectEqual(value[0], headerRowInGrid))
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
