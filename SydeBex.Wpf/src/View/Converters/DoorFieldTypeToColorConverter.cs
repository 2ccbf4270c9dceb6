/*
 * Picks the background brush for a list box item from the ScreenDetailWrapper in its DataContext.
 * The brush depends on the wrapper's DoorFieldType and, for hardware types, on whether the field
 * belongs to a hardware package. Brushes are created once as static fields and shared by every
 * call; ConvertBack throws.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ScreensEditor;
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SydeBex.Wpf.View.Converters
{
    public class DoorFieldTypeToColorConverter : IValueConverter
    {
        private static readonly SolidColorBrush DEF = new SolidColorBrush(Colors.DarkGreen);

        /// <summary>
        /// The three hardware brushes are parsed from the same hex value, so hardware, quantity and
        /// surface fields in a package all show one colour.
        /// </summary>
        private static readonly SolidColorBrush HDW = new BrushConverter().ConvertFrom("#fcd77f") as SolidColorBrush;

        private static readonly SolidColorBrush HDW_QTY = new BrushConverter().ConvertFrom("#fcd77f") as SolidColorBrush;
        private static readonly SolidColorBrush HDW_SURF = new BrushConverter().ConvertFrom("#fcd77f") as SolidColorBrush;
        private static readonly SolidColorBrush DOOR_PKG = new BrushConverter().ConvertFrom("#1e1548") as SolidColorBrush;

        public object Convert(object _listBoxItem, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var fieldWrapper = (_listBoxItem as ListBoxItem)?.DataContext as ScreenDetailWrapper;
            if (fieldWrapper.FieldType == DoorFieldType.TEXT)
            {
                return DEF;
            }
            // IsHardwarePackageField is compared with true, so a hardware field outside a package
            // falls through to the default dark green brush.
            if (fieldWrapper.FieldType == DoorFieldType.HARDWARE && fieldWrapper.IsHardwarePackageField == true)
            {
                return HDW;
            }
            if (fieldWrapper.FieldType == DoorFieldType.HARDWAREQUANTITY && fieldWrapper.IsHardwarePackageField == true)
            {
                return HDW_QTY;
            }
            if (fieldWrapper.FieldType == DoorFieldType.HARDWARESURFACE && fieldWrapper.IsHardwarePackageField == true)
            {
                return HDW_SURF;
            }
            // Door package fields get their brush without any check of the package flag.
            if (fieldWrapper.FieldType == DoorFieldType.DOORPACKAGE)
            {
                return DOOR_PKG;
            }
            return DEF;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
