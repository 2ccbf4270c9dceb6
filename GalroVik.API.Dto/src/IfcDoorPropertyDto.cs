/*
 * One named door property value with its storage type as text and a family flag; IfcMbeDoorDto
 * holds a list of these.
 */
namespace GalroVik.API.Dto
{
    public class IfcDoorPropertyDto
    {
        public string Name { get; set; }
        public string StorageType { get; set; }
        public string Content { get; set; }
        public bool IsFamily { get; set; }
    }
}
