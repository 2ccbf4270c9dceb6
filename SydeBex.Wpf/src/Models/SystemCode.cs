/*
 * Plain record of a system code; unlike Project, whose LanguageId is an int, it keeps LanguageId
 * as a string.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A system code.
    /// </summary>
    public class SystemCode
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string LanguageId { get; set; }
    }
}
