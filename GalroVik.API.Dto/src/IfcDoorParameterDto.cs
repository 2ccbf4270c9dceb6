/*
 * Stored record naming a door parameter for a project, with its storage type as text and a family
 * flag.
 */
namespace GalroVik.API.Dto
{
    public class IfcDoorParameterDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string Name { get; set; }
        public string StorageType { get; set; }
        public bool IsFamily { get; set; }
    }
}
