/*
 * Pairs a door field name with the header text shown for it.
 */
namespace GalroVik.API.Dto.Door
{
    public class DoorHeaderFieldDto
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
    }
}
