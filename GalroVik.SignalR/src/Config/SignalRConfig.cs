/*
 * Holds the base address that each hub client prefixes to its hub path.
 */
namespace GalroVik.SignalR.Config
{
    public class SignalRConfig
    {
        public string EngineeringUrl { get; set; }
    }
}
