/*
 * An export layout that pairs one shared header with several separate tables.
 */
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class MultiTableFileStructure : IExcelFileStructure
    {
        public ContentHeader Header { get; set; }
        public List<ExcelSimpleTable> DataTables { get; set; }
    }
}
