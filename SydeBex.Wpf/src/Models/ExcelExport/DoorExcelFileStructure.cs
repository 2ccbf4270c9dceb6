/*
 * Door export structure whose RowValues hides the base list and is stored separately from it.
 */
using SydeBex.Wpf.Models;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class DoorExcelFileStructure : ExcelFileStructure
    {
        public new List<Door> RowValues { get; set; }

    }
}
