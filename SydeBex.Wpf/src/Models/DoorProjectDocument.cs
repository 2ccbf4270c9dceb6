/*
 * Plain data about a project document attached to doors: its ids, file name, metadata, type, who
 * uploaded it and when; it raises no change events.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A project document as attached to doors.
    /// </summary>
    public class DoorProjectDocument
    {
        public string ProjectDocumentId { get; set; }
        public string FileName { get; set; }
        public string MetaData { get; set; }
        public User UploadedUser { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string ProjectDocumentName { get; set; }
        public string ProjectId { get; set; }
        public string DocumentType { get; set; }
    }
}
