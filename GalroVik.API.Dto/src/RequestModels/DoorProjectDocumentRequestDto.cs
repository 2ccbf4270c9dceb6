/*
 * Request linking a list of project document ids to one door in a project. The constructor starts
 * the id list empty, so a payload without it yields an empty list rather than null.
 */
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.User;
using System.Collections.Generic;

namespace GalroVik.API.Dto.RequestModels
{
    public class DoorProjectDocumentRequestDto
    {
        public DoorProjectDocumentRequestDto()
        {
            this.ProjectDocumentIds = new List<string>();
        }
        public List<string> ProjectDocumentIds { get; set; }
        public string ProjectId { get; set; }
        public string DoorId { get; set; }



    }
}
