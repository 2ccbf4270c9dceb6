/*
 * Declares ExcelDoorImport with no members, so it carries no data.
 */
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.Models.ExcelImport
{
    public class ExcelDoorImport
    {
    }

}
