using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One field of the master door template, with its header in each language.
    /// </summary>
    public class MasterDoorTemplateStructure
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
        public double DefaultWidth { get; set; }
        public int ColumnOrder { get; set; }
        public bool ReadOnly { get; set; }
        public string Id { get; set; }
        public DoorFieldType FieldType { get; set; }
        public bool IsHardwarePackage { get; set; }
        public bool HasCode { get; set; }
        public List<LanguageHeader> LanguageHeaders { get; set; } = new List<LanguageHeader>();
        public bool IsDoorPackage { get; set; }
    }
}
