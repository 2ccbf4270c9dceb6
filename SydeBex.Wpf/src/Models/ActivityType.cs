namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Kind of work a loader entry stands for.
    /// </summary>
    public enum ActivityType
    {
        API,
        Loading,
        Rendering
    }
}
