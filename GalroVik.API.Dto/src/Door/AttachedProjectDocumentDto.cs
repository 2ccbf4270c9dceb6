/*
 * Reference to one document attached to a door, giving its id and document type; DoorDto keeps a
 * list of these.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto.Door
{
    public class AttachedProjectDocumentDto
    {
        public string DocumentId { get; set; }
        public string DocumentType { get; set; }
    }
}
