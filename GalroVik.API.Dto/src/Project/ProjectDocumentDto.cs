using GalroVik.API.Dto.User;

namespace GalroVik.API.Dto.Project
{
    /// <summary>
    /// A document stored with a project, with its content and the user who uploaded it.
    /// </summary>
    public class ProjectDocumentDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string ProjectDocumentName { get; set; }
        public string FileName { get; set; }
        public string DocumentType { get; set; }
        public byte[] BinaryData { get; set; }
        public UserDto UploadedUser { get; set; }
    }
}
