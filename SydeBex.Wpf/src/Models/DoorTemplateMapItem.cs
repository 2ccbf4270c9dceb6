namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Name and language of an available door template.
    /// </summary>
    public class DoorTemplateMapItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int LanguageId { get; set; }
    }
}
