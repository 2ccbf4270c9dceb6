namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// How strongly a loader entry blocks the window.
    /// </summary>
    public enum ActivitySeverity
    {
        High,
        Low
    }
}
