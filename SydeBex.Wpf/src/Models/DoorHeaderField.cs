namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Name and header of a door field.
    /// </summary>
    public class DoorHeaderField
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
    }
}
