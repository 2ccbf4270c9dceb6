namespace GalroVik.API.Dto.Door
{
    /// <summary>
    /// A door status defined per project, shown with a description and a display colour.
    /// </summary>
    public class DoorStatusDto : BaseDto
    {
        /// <summary>
        /// Status of the Door
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Description of the status
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Color representing the status
        /// </summary>
        public string Color { get; set; }

        public string ProjectId { get; set; }
    }
}
