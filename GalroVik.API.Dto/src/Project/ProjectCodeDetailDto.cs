namespace GalroVik.API.Dto.Project
{
    /// <summary>
    /// A code of a project for one door field, optionally taken from a system code.
    /// </summary>
    public class ProjectCodeDetailDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string SystemCodeId { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
