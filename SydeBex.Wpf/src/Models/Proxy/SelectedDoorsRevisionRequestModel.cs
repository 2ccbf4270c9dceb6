namespace SydeBex.Wpf.Models.Proxy {
    public class SelectedDoorsRevisionRequestModel {
        /// <summary>
        /// Doors are identified here by number rather than by id, and the list is null until set.
        /// </summary>
        public System.Collections.Generic.List<string> DoorNumbers { get; set; }
    } // end of class SelectedDoorsRevisionRequestModel
} // end of namespace SydeBex.Wpf.Models.Proxy
