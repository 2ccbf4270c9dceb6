/*
 * Wire names shared with the server. RegisterToGroup and UnregisterFromGroup are invoked by the
 * client, and the rest are message names the client listens for.
 */
namespace GalroVik.SignalR
{
    public static class ProjectHubMethod
    {
        public const string RegisterToGroup = "RegisterToGroup";
        public const string UnregisterFromGroup = "UnregisterFromGroup";

        public const string OnProjectAdd = "OnProjectAdd";
        public const string OnProjectUpdate = "OnProjectUpdate";
        public const string OnProjectDelete = "OnProjectDelete";

        public const string OnDoorAdd = "OnDoorAdd";
        public const string OnDoorsChange = "OnDoorsChange";
        public const string OnDoorDelete = "OnDoorDelete";

        public const string OnProjectCodeDetailAdd = "OnProjectCodeDetailAdd";
        public const string OnProjectCodeDetailUpdate = "OnProjectCodeDetailUpdate";
        public const string OnProjectCodeDetailDelete = "OnProjectCodeDetailDelete";
        /// <summary>
        /// Breaks the On prefix pattern, but it must still match the server's name exactly, since
        /// handlers are looked up by this string.
        /// </summary>
        public const string NotifyProjectCodeDetailDelete = "NotifyProjectCodeDetailDelete";

        public const string OnHardwareBundleAdd = "OnHardwareBundleAdd";
        public const string OnHardwareBundleDelete = "OnHardwareBundleDelete";
        /// <summary>
        /// Listened to by RegisterOnHardwareBundleUpdate despite the Change suffix.
        /// </summary>
        public const string OnHardwareBundleChange = "OnHardwareBundleChange";
    }
}
