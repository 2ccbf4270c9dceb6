/*
 * Plain data for one template column: the door field it shows, its header, default width, position
 * and read-only flag, with flags for its field type and package use.
 */
namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One field (column) of a project door template.
    /// </summary>
    public class DoorTemplateStructure
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
        public double DefaultWidth { get; set; }
        public int ColumnOrder { get; set; }
        public bool ReadOnly { get; set; }
        public DoorFieldType FieldType { get; set; }
        public bool IsHardwarePackage { get; set; }
        public bool HasCode { get; set; }
        public bool IsDoorPackage { get; set; }
    }
}
