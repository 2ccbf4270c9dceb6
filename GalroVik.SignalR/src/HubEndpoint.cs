/*
 * Relative hub paths, appended directly to EngineeringUrl by each client.
 */
namespace GalroVik.SignalR
{
    public static class HubEndpoint
    {
        public const string ProjectHub = "projectHub";
        public const string DoorHub = "doorHub";
    }
}
