/*
 * Pairs a field name with the column heading text to export.
 */
namespace SydeBex.Wpf.Models.ExcelExport
{
    public class ColumnHeader
    {
        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
