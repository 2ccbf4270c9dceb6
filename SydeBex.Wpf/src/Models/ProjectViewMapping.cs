namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A project view mapped for export or import.
    /// </summary>
    public class ProjectViewMapping
    {
        public string Id { get; set; }
        public string ProjectId { get; set; }
        public bool IsToExport { get; set; }
        public string ViewId { get; set; }
        public string Title { get; set; }
    }
}
