namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A mapping between a dRofus field and a door field.
    /// </summary>
    public class DrofusMappingConfig
    {
        public string Id { get; set; }
        public string ProjectId { get; set; }
        public string DrofusField { get; set; }
        public string MitaNorFieldName { get; set; }
        public string MitaNorHeader { get; set; }
        public bool IsDrofusFieldUniqueKey { get; set; }
    }
}
