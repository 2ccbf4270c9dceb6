/*
 * An export layout of a header, column headers and untyped rows; the interface is an empty marker
 * that MultiTableFileStructure also implements.
 */
using System.Collections;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class ExcelFileStructure : IExcelFileStructure
    {
        public ContentHeader Header { get; set; }
        public List<ColumnHeader> ColumnHeaders { get; set; }
        public IList RowValues { get; set; }
    }

    public interface IExcelFileStructure
    {
    }
}
