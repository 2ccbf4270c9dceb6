/*
 * Plain record of one saved value, tied to its snapshot by SnapshotId and keyed by FieldName;
 * Count is nullable, so a value can carry no count instead of zero.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One value stored in a snapshot.
    /// </summary>
    public class SnapshotDetail
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string SnapshotId { get; set; }
        public string FieldName { get; set; }
        public string Content { get; set; }
        public string Surf { get; set; }
        public int? Count { get; set; }
        public string Width { get; set; }
        public string LR { get; set; }
    }
}
