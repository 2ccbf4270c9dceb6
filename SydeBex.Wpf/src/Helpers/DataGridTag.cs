using SydeBex.Wpf.Models;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.Helpers
{
    /// <summary>
    /// DataGridColumn has no Tag, so the column's package field type is kept in an attached
    /// property. GetTag returns null for a column that was never tagged.
    /// </summary>
    public static class DataGridTag
    {
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.RegisterAttached("Tag", typeof(object), typeof(DataGridTag), new PropertyMetadata(null));

        public static void SetTag(DataGridColumn column, PackageFieldType value)
        {
            column.SetValue(TagProperty, value);
        }

        public static object GetTag(DataGridColumn column)
        {
            return column.GetValue(TagProperty);
        }
    }
}
