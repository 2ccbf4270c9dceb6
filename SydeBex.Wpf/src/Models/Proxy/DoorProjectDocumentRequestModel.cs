namespace SydeBex.Wpf.Models.Proxy {
    public class DoorProjectDocumentRequestModel {
        /// <summary>
        /// The list is null until assigned, because this class does not create it.
        /// </summary>
        public System.Collections.Generic.List<string> ProjectDocumentIds { get; set; }
        public string ProjectId { get; set; }
        public string DoorId { get; set; }
    } // end of class DoorProjectDocumentRequestModel
} // end of namespace SydeBex.Wpf.Models.Proxy
