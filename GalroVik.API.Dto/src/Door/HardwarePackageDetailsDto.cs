/*
 * Links a FieldName to one HardwareDto, on top of the inherited BaseDto members.
 */
namespace GalroVik.API.Dto.Door
{
    public class HardwarePackageDetailsDto : BaseDto
    {
        public string FieldName { get; set; }
        public HardwareDto Hardware { get; set; }
    }
}
