namespace GalroVik.API.Dto.Revit
{
    /// <summary>
    /// Maps one Revit field to a MitaNor field. FromRevitDirection sets which side supplies the
    /// value.
    /// </summary>
    public class MappingConfigDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string RevitField { get; set; }
        public bool IsFamily { get; set; }
        public string MitaNorFieldName { get; set; }
        public string MitaNorHeader { get; set; }
        public bool FromRevitDirection { get; set; }
    }
}
