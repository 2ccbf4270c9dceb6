/*
 * Column entry for a door field: its position, field name and header text.
 */
namespace GalroVik.API.Dto.ProducerBackOffice
{
    public class DoorHeaderDto
    {
        public int ColumnOrder { get; set; }
        public string FieldName { get; set; }
        public string FieldHeader { get; set; }
    }
}
