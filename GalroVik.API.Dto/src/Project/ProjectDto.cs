/*
 * Stored project record with its name, number, revision and lock state, language, team members and
 * door structure, plus keys and last-sync data for its Revit and IFC links. The constructor
 * creates both lists empty so callers can add to them at once.
 */
using GalroVik.API.Dto.Door;
using System.Collections.Generic;

namespace GalroVik.API.Dto.Project
{
    public class ProjectDto : BaseDto
    {

        public string Name { get; set; }

        public string ProjectNo { get; set; }

        public string Description { get; set; }

        public bool RevLock { get; set; }

        public string Revision { get; set; }
        public string Architect { get; set; }
        public string Hardware { get; set; }
        public string Door { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Numeric language id, while UserDto and SystemCodeDto hold LanguageId as a string.
        /// </summary>
        public int LanguageId { get; set; }
        public List<UserInProjectDto> UsersInProject { get; set; }

        public List<DoorTemplateStructureDto> ProjectDoorStructure { get; set; }

        public string RevitId { get; set; }

        /// <summary>
        /// Nullable, so a project with no recorded sync keeps null rather than a default date.
        /// </summary>
        public System.DateTime? LastSyncDate { get; set; }

        public string LastSyncUser { get; set; }

        public string IfcId { get; set; }

        public System.DateTime? IfcLastSyncDate { get; set; }

        public string IfcLastSyncUser { get; set; }
        public string ProgressId { get; set; }
        public string ManagementId { get; set; }
        public string IfcUniqueId { get; set; }
        /// <summary>
        /// Non-nullable int, so it reads zero when unset.
        /// </summary>
        public int ClassicProjectId { get; set; }

        public ProjectDto()
        {
            ProjectDoorStructure = new List<DoorTemplateStructureDto>();
            UsersInProject = new List<UserInProjectDto>();
        }
    }
}
