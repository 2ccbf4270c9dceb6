namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One door field of a screen. Header is filled on the client from the project structure.
    /// </summary>
    public class ScreenDetail
    {
        public string FieldName { get; set; }
        public int Index { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }
        public string Header { get; set; }
    }
}
