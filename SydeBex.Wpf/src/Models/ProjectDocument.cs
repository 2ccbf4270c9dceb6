using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A document stored in a project. MetaData is carried over to DoorProjectDocument.
    /// </summary>
    public class ProjectDocument
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ProjectId { get; set; }
        public string ProjectDocumentName { get; set; }
        public string FileName { get; set; }
        public string DocumentType { get; set; }
        public byte[] BinaryData { get; set; }
        public User UploadedUser { get; set; }
        public string MetaData { get; set; }
    }
}
