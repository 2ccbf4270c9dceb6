namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A project code or a system code, as offered for a field.
    /// IsProjectCode tells which; Invisible hides the code from the list.
    /// </summary>
    public class CodeDetail
    {
        public string Id { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsProjectCode { get; set; }
        public bool Invisible { get; set; }
    }
}
