/*
 * Converter for one-way bindings: it returns a single shared, frozen document icon when the bound
 * value is a non-empty list of AttachedProjectDocument and null in every other case, and
 * converting back throws.
 */
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SydeBex.Wpf.View.Converters
{
    /// <summary>
    /// Gives a document icon for a door with attached project documents, and nothing for a door
    /// without.
    /// </summary>
    public class ProjectDocumentIconConverter : IValueConverter
    {
        private static readonly ImageSource DocumentIcon = CreateDocumentIcon();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not such a list, including null, gives no icon, the same as an empty
            // list does.
            var documents = value as List<AttachedProjectDocument>;
            return documents != null && documents.Count > 0 ? DocumentIcon : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static ImageSource CreateDocumentIcon()
        {
            // The path draws a 10 by 13 page whose top right corner is folded from 7,0 to 10,3.
            var page = new GeometryDrawing(Brushes.White, new Pen(Brushes.DimGray, 1), Geometry.Parse("M0,0 L7,0 10,3 10,13 0,13 Z M7,0 L7,3 10,3"));
            var icon = new DrawingImage(page);
            // Freezing makes the static drawing read-only, so the single instance can be shared
            // across all bindings and threads.
            icon.Freeze();
            return icon;
        }
    }
}
