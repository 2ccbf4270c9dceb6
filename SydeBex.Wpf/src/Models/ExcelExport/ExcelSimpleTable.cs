/*
 * One export table: a title, a subtitle, column headers and an untyped list of row objects.
 */
using System.Collections;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class ExcelSimpleTable
    {
        public string TableHeader { get; set; }
        public string TableSubHeader { get; set; }
        public List<ColumnHeader> ColumnHeaders { get; set; }
        public IList RowValues { get; set; }
    }

}
