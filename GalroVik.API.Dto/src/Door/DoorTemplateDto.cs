using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    /// <summary>
    /// The column structure of a project's doors.
    /// </summary>
    public class DoorTemplateDto : BaseDto
    {
        public DoorTemplateDto()
        {
            DoorTemplateStructure = new List<DoorTemplateStructureDto>();
        }

        public List<DoorTemplateStructureDto> DoorTemplateStructure { get; set; }
    }
}
