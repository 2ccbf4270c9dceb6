namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// The revision state of a project.
    /// </summary>
    public class ProjectRevision
    {
    }
}
