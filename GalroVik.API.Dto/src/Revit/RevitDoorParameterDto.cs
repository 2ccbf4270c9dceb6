namespace GalroVik.API.Dto.Revit
{
    /// <summary>
    /// Declares one Revit door parameter for a project. IsFamily separates family parameters from
    /// instance parameters.
    /// </summary>
    public class RevitDoorParameterDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string Name { get; set; }
        public string StorageType { get; set; }
        public bool IsFamily { get; set; }
    }
}
