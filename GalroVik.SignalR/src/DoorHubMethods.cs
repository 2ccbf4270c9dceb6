/*
 * Names the door hub's methods; DoorHubClient sends the group ones with a project id and listens
 * for the others.
 */
namespace GalroVik.SignalR
{
    /// <summary>
    /// Values must match the server's method names exactly.
    /// </summary>
    public static class DoorHubMethods
    {
        public const string RegisterToGroup = "RegisterToGroup";
        public const string UnregisterFromGroup = "UnregisterFromGroup";
        public const string OnDoorChange = "OnDoorChange";
        
        public const string OnDoorPackageAdd = "OnDoorPackageAdd";
        /// <summary>
        /// Received by RegisterOnDoorPackageDelete despite the remove wording.
        /// </summary>
        public const string OnDoorPackageRemove = "OnDoorPackageRemove";
        public const string OnDoorPackageUpdate = "OnDoorPackageUpdate";
    }
}
