namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// The server the application works against, stored in the environment file.
    /// </summary>
    public class MbEnvironment
    {
        public string ServerUrl { get; set; }
    }
}
