namespace SydeBex.Wpf.Models.Proxy {
    public class HardwareRequestModel {
        /// <summary>
        /// The hardware package is identified by name rather than by an id.
        /// </summary>
        public string HardwarePackageName { get; set; }
        public string ProjectId { get; set; }
        public string DoorId { get; set; }
    } // end of class HardwareRequestModel
} // end of namespace SydeBex.Wpf.Models.Proxy
