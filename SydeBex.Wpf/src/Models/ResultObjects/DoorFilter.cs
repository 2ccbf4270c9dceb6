namespace SydeBex.Wpf.Models.ResultObjects {
    /// <summary>
    /// DoorNumber and Id are separate strings, and all properties start null.
    /// </summary>
    public class DoorFilter {
        public string DoorNumber { get; set; }
        public string SelectedField { get; set; }
        public string Id { get; set; }
    } // end of class DoorFilter
} // end of namespace SydeBex.Wpf.Models.ResultObjects
