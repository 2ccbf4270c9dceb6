namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A field header in one language.
    /// </summary>
    public class LanguageHeader
    {
        public int Language { get; set; }
        public string Header { get; set; }
    }
}
