using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SydeBex.WpfControls.Converters
{
    /// <summary>
    /// Turns a column header into the text shown for it; the header already holds the text of the
    /// project's language, so this gives its string, or an empty text for no header.
    /// </summary>
    public class ColumnTranslater : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
