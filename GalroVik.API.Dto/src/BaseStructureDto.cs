/*
 * Column settings for one field: header text, default width, position among the columns, and a
 * read-only flag.
 */
namespace GalroVik.API.Dto
{
    public class BaseStructureDto
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
        public double DefaultWidth { get; set; }
        public int ColumnOrder { get; set; }
        public bool ReadOnly { get; set; }
    }
}
