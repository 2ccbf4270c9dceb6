namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Which package, if any, a door grid column belongs to.
    /// </summary>
    public enum PackageFieldType
    {
        GENERAL,
        HARDWAREPACKAGE,
        DOORPACKAGE
    }
}
