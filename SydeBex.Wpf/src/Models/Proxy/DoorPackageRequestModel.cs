namespace SydeBex.Wpf.Models.Proxy {
    /// <summary>
    /// Carries both a package id and a full Package object, along with the package name.
    /// </summary>
    public class DoorPackageRequestModel {
        public string ProjectId { get; set; }
        public string DoorPackageId { get; set; }
        public DoorPackage Package { get; set; }
        public string DoorId { get; set; }
        public string DoorPackageName { get; set; }
    } // end of class DoorPackageRequestModel
} // end of namespace SydeBex.Wpf.Models.Proxy
