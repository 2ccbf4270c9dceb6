/*
 * One named Revit door property with a numeric storage type, content text and a family flag.
 */
namespace GalroVik.API.Dto.Revit
{
    public class RevitDoorPropertyDto
    {
        public string Name { get; set; }
        public int StorageType { get; set; }
        public string Content { get; set; }
        public bool IsFamily { get; set; }
    }
}
