/*
 * Filter entry pairing an import field name with a selected field.
 */
namespace SydeBex.Wpf.Models.ResultObjects {
    public class ExcelImportHeaderFilter {
        public string FieldName { get; set; }
        public string SelectedField { get; set; }
        public string Id { get; set; }
    }
}
