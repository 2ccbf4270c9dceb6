using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A door status defined in a project.
    /// </summary>
    public class DoorStatus
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public string ProjectId { get; set; }
    }
}
