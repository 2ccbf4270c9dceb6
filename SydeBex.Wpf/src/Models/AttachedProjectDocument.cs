namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Reference from a door to an attached project document.
    /// </summary>
    public class AttachedProjectDocument
    {
        public string DocumentId { get; set; }
        public string DocumentType { get; set; }
    }
}
