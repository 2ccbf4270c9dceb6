/*
 * One pivoted row: a field's name, header and content, with an optional quantity.
 */
namespace GalroVik.API.Dto
{
    public class DoorPivotViewDto
    {
        public int? Qty { get; set; }
        public string FieldName { get; set; }
        public string FieldHeader { get; set; }
        public string Content { get; set; }
    }
}
