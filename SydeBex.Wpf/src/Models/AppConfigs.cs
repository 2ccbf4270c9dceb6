namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Addresses of the services, loaded from the server configuration.
    /// </summary>
    public class AppConfigs
    {
        public string AppDownloadURL { get; set; }
        public string EngineeringApi { get; set; }
        public string EngineeringApiReleases { get; set; }
        public string JsonToExcelApi { get; set; }
        public string PasswordResetWebUrl { get; set; }
        public string TokenUrl { get; set; }
    }
}
