using SydeBex.Wpf.Models.ExcelExport;
using System.Collections.Generic;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    /// <summary>
    /// Supplies the tables of a multi-table report.
    /// </summary>
    public interface ISimpleTableGenerator
    {
        List<ExcelSimpleTable> GenerateContent();
    }
}
