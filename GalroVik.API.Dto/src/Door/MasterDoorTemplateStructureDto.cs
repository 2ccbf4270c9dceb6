/*
 * Extends BaseStructureDto with an Id, the field type and flags also found on
 * DoorTemplateStructureDto, and one header entry per language. The constructor starts
 * LanguageHeaders empty, and nothing stops two entries from having the same Language value.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    public class MasterDoorTemplateStructureDto : BaseStructureDto
    {
        public MasterDoorTemplateStructureDto()
        {
            LanguageHeaders = new List<LanguageHeaderDto>();
        }
        public string Id { get; set; }
        public int     FieldType         { get; set; }
        public bool    IsHardwarePackage { get; set; }
        public bool    HasCode           { get; set; }
        public List<LanguageHeaderDto> LanguageHeaders { get; set; }
        public bool    IsDoorPackage     { get; set; }
    }
}
