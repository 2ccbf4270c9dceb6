namespace GalroVik.API.Dto.Door
{
    /// <summary>
    /// Display name of a door template in one language, so one template can carry several of these,
    /// told apart by LanguageId.
    /// </summary>
    public class DoorTemplateMetadataDto
    {
        /// <summary>
        /// Id of the doortemplate metadata
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Name of the doortemplate, as displayed
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// What language is the doortemplate metadata in?
        /// </summary>
        public int LanguageId { get; set; }
    }
}
