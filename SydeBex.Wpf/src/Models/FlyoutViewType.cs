namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Kind of view shown in the flyout.
    /// </summary>
    public enum FlyoutViewType
    {
        NONE,
        PIVOT
    }
}
