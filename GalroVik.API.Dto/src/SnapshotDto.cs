namespace GalroVik.API.Dto
{
    /// <summary>
    /// A named copy of a project's doors at one revision. UserName is not sent by the service.
    /// </summary>
    public class SnapshotDto : BaseDto
    {
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string RevisionNumber { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
    }
}
