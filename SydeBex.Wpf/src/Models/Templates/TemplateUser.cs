namespace SydeBex.Wpf.Models.Templates
{
    /// <summary>
    /// A user a template is shared with.
    /// </summary>
    public class TemplateUser
    {
        public string UserId { get; set; }
        public bool Owner { get; set; }
    }
}
