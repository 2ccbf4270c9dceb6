using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// The values a grid column is filtered by.
    /// </summary>
    public class Filter
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
        public List<string> Values { get; set; }

        // The filter flyouts list a filter by its display header, e.g. "Supplier (3)".
        public override string ToString() => Header;
    }
}
