/*
 * Names a package for a project and lists its field entries; the constructor creates the list
 * empty, so callers can add entries without checking for null.
 */
namespace GalroVik.API.Dto.Door
{
    using System.Collections.Generic;


    public class HardwarePackageDto : BaseDto
    {
        public HardwarePackageDto()
        {
            HardwarePackageDetails = new List<HardwarePackageDetailsDto>();
        }

        public string ProjectId { get; set; }
        public string Name { get; set; }
        public List<HardwarePackageDetailsDto> HardwarePackageDetails { get; set; }
    }
}
