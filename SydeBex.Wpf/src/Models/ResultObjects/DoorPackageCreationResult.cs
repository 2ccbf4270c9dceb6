namespace SydeBex.Wpf.Models.ResultObjects {
    public class DoorPackageCreationResult {
        public string Name { get; set; }
        public string NonExistingFields { get; set; }
        /// <summary>
        /// Failure defaults to false, and NonExistingFields is one string rather than a list.
        /// </summary>
        public bool Failure { get; set; }
    } // end of class DoorPackageCreationResult
} // end of namespace SydeBex.Wpf.Models.ResultObjects
