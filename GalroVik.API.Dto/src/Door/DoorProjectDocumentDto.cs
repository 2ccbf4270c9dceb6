/*
 * Describes one project document through string ids and names, free-form MetaData text, the
 * uploading user as a nested UserDto, and a non-nullable UpdatedDate that defaults to
 * DateTime.MinValue when unset.
 */
using GalroVik.API.Dto.User;
using GalroVik.API.Dto.Door;
using System;

namespace GalroVik.API.Dto.Door
{
    public class DoorProjectDocumentDto
    {
        public string ProjectDocumentId { get; set; }

        public string FileName { get; set; }

        public string MetaData { get; set; }

        public UserDto UploadedUser { get; set; }
        public DateTime UpdatedDate { get; set; }

        public string ProjectDocumentName { get; set; }
        public string ProjectId { get; set; }
        public string DocumentType { get; set; }
    }
}
