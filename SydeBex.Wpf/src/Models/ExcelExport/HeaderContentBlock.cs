/*
 * A header block is simply a list of title-value lines.
 */
using SydeBex.Wpf.Models.ExcelExport;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class HeaderContentBlock : List<HeaderContentLine>
    {
    }
}
