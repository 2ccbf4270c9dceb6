namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One line of release notes.
    /// </summary>
    public class Item
    {
        public string ReleaseItem { get; set; }
    }
}
