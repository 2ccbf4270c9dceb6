/*
 * Request naming a hardware package for one door in a project.
 */
namespace GalroVik.API.DTO.RequestModels
{
    public class HardwareRequestModel
    {
        public string HardwarePackageName { get; set; }
        public string ProjectId { get; set; }
        public string DoorId { get; set; }
    }

}
