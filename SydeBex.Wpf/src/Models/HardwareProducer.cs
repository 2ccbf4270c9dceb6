/*
 * Plain data for one producer entry of a project, tied to a field by FieldName with its Content
 * and Surf text; it raises no change events.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A hardware producer entry of a project.
    /// </summary>
    public class HardwareProducer
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string FieldName { get; set; }
        public string Content { get; set; }
        public string Surf { get; set; }
    }
}
