namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Name of a role in one language.
    /// </summary>
    public class RoleText
    {
        public int LanguageId { get; set; }
        public string Text { get; set; }
    }
}
