/*
 * Adds a numeric field type and three flags to BaseStructureDto; MasterDoorTemplateStructureDto
 * declares these same four members plus an Id and language headers.
 */
namespace GalroVik.API.Dto.Door
{
    public class DoorTemplateStructureDto : BaseStructureDto
    {       
        public int     FieldType         { get; set; }
        public bool    IsHardwarePackage { get; set; }
        public bool    HasCode           { get; set; }
        public bool    IsDoorPackage     { get; set; }
    }
}
