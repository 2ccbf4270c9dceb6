/*
 * Plain header of a snapshot, with its name, owning project, revision number kept as a string, and
 * the user's id and name; the saved values live in SnapshotDetail rows that point back through
 * SnapshotId.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A saved snapshot of a project.
    /// </summary>
    public class Snapshot
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string RevisionNumber { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
    }
}
