/*
 * One title and its value, as a line inside a header block.
 */
using SydeBex.Wpf.Models.ExcelExport;

namespace SydeBex.Wpf.Models.ExcelExport {
    public class HeaderContentLine {
        public string Title { get; set; }
        public string Value { get; set; }
    }
}
