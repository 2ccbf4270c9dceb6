/*
 * Request pairing selected door ids with selected project documents. Both lists start empty from
 * the constructor, so a missing list reads as empty rather than null.
 */
using GalroVik.API.Dto.Door;
using System.Collections.Generic;

namespace GalroVik.API.Dto.RequestModels
{
    public class ProjectDocumentRequestDto
    {
        public ProjectDocumentRequestDto()
        {
            SelectedDoorIds = new List<string>();
            SelectedProjectDocuments = new List<DoorProjectDocumentDto>();
        }
        public List<string> SelectedDoorIds { get; set; }
        public List<DoorProjectDocumentDto> SelectedProjectDocuments { get; set; }
    }
}
