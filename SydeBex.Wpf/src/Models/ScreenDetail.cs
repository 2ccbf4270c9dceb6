namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One door field of a screen. In a screen template, Header carries the header the template gives it.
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
