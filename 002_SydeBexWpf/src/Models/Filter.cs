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
    }
}
