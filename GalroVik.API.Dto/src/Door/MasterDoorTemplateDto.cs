/*
 * Holds a named master door template and its field structures; the constructor creates the
 * structure list empty, so a template without fields serializes as an empty array rather than
 * null.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    public class MasterDoorTemplateDto : BaseDto
    {
        public MasterDoorTemplateDto()
        {
            DoorTemplateStructure = new List<MasterDoorTemplateStructureDto>();
        }

        public string Name { get; set; }        
        public string Description { get; set; }
        public List<MasterDoorTemplateStructureDto> DoorTemplateStructure { get; set; }
    }
}
