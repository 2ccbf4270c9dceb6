using SydeBex.Wpf.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SydeBex.Wpf.View.Converters
{
    /// <summary>
    /// Gives the colour of the project's door status with the given name, for the door rows while
    /// status colours are shown; a door without a known status keeps its normal background.
    /// </summary>
    public class DoorStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = VML.DoorStatusViewModel.DoorStatusList?.FirstOrDefault(s => s.Status != null && s.Status.Equals(value))?.Color;
            return string.IsNullOrEmpty(color) ? DependencyProperty.UnsetValue : new BrushConverter().ConvertFromString(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
