namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// An entry of the project news feed.
    /// </summary>
    public class ProjectNewsFeed
    {
    }
}
