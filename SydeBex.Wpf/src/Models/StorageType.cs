namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Storage kind written as text on door parameters read from model files.
    /// </summary>
    public enum StorageType
    {
        Text,
        Door
    }
}
