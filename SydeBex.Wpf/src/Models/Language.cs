namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A language the application offers.
    /// </summary>
    public class Language
    {
        public string LanguageCode { get; set; }
        public string Name { get; set; }
        public int LanguageId { get; set; }
    }
}
