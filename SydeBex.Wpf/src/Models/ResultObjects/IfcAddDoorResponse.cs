namespace SydeBex.Wpf.Models.ResultObjects {
    /// <summary>
    /// Both counts default to zero when they are not set.
    /// </summary>
    public class IfcAddDoorResponse {
        public int UpdateCount { get; set; }
        public int RemovedCount { get; set; }
    } // end of class IfcAddDoorResponse
} // end of namespace SydeBex.Wpf.Models.ResultObjects
