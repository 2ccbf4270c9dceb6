namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A door read from dRofus; its fields are read by name.
    /// </summary>
    public class DrofusDoor
    {
    }
}
