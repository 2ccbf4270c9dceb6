namespace SydeBex.Wpf.Models.ResultObjects {
    public class HardwareCollectionFilter {
        /// <summary>
        /// This is a Guid, so it defaults to Guid.Empty rather than null.
        /// </summary>
        public System.Guid Id { get; set; }
        public string SelectedField { get; set; }
        public string Value { get; set; }
    } // end of class HardwareCollectionFilter
} // end of namespace SydeBex.Wpf.Models.ResultObjects
