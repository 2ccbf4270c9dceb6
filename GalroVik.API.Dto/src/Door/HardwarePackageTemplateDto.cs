/*
 * Extends TemplateDto with the same detail list that HardwarePackageDto carries, created empty in
 * the constructor, so templates and packages share one entry type.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    public class HardwarePackageTemplateDto : TemplateDto
    {
        public HardwarePackageTemplateDto()
        {
            HardwarePackageDetails = new List<HardwarePackageDetailsDto>();
        }

        public List<HardwarePackageDetailsDto> HardwarePackageDetails { get; set; }
    }
}
