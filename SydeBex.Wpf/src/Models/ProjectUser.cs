namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A row of the project users list.
    /// </summary>
    public class ProjectUser
    {
        public User User { get; set; }
    }
}
