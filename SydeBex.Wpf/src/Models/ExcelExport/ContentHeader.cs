/*
 * Two sides of an export header, each a list of blocks of title-value lines.
 */
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.ExcelExport
{
    public class ContentHeader
    {
        public List<HeaderContentBlock> LeftHeader { get; set; }
        public List<HeaderContentBlock> RightHeader { get; set; }

    }
}
