/*
 * Plain record of one door parameter that belongs to a project; its StorageType is kept as a
 * string and IsFamily is a flag, and the type has no behaviour of its own.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A door parameter read from Revit.
    /// </summary>
    public class RevitDoorParameter
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ProjectId { get; set; }
        public string Name { get; set; }
        public string StorageType { get; set; }
        public bool IsFamily { get; set; }
    }
}
