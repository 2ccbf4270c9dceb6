namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Request body carrying the dRofus access token.
    /// </summary>
    public class DrofusTokenObject
    {
        public string drofusToken { get; set; }
    }
}
