using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A mapping between a Revit field and a door field.
    /// </summary>
    public class Mappingconfig
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ProjectId { get; set; }
        public string RevitField { get; set; }
        public bool IsFamily { get; set; }
        public string MitaNorFieldName { get; set; }
        public string MitaNorHeader { get; set; }
        public bool FromRevitDirection { get; set; }
    }
}
