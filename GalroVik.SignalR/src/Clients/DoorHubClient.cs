/*
 * Binds the door hub at the "doorHub" path. Callers can join or leave a project's door group and
 * attach typed handlers for door and door package messages pushed by the server. Group calls
 * should come after StateChanged reports Connected, since the start runs in the background.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using GalroVik.API.Dto.Door;
using GalroVik.SignalR.Config;
using System;
using System.Collections.Generic;

namespace GalroVik.SignalR.Clients
{
    public class DoorHubClient : BaseHubClient
    {
        /// <summary>
        /// Takes ILogger&lt;BaseHubClient&gt; directly, so its log entries use the base class
        /// category.
        /// </summary>
        public DoorHubClient(ILogger<BaseHubClient> logger,
                             SignalRConfig signalRConfig,
                             String token) : base(logger, signalRConfig, token, HubEndpoint.DoorHub) { }

        public void RegisterForDoorNotifications(string projectId)
        {
            // The send task is not awaited, so the method returns before the server handles the
            // call.
            hubConnection.SendAsync(DoorHubMethods.RegisterToGroup, projectId);
        }

        public void UnregisterFromDoorNotifications(string projectId)
        {
            hubConnection.SendAsync(DoorHubMethods.UnregisterFromGroup, projectId);
        }

        public void RegisterOnDoorUpdate(Action<List<DoorDto>> handler)
        {
            hubConnection.On(DoorHubMethods.OnDoorChange, handler);
        }

        public void RegisterOnDoorPackageAdd(Action<DoorPackageDto> handler)
        {
            hubConnection.On(DoorHubMethods.OnDoorPackageAdd, handler);
        }

        public void RegisterOnDoorPackageUpdate(Action<DoorPackageDto> handler)
        {
            hubConnection.On(DoorHubMethods.OnDoorPackageUpdate, handler);
        }

        public void RegisterOnDoorPackageDelete(Action<string> handler)
        {
            hubConnection.On(DoorHubMethods.OnDoorPackageRemove, handler);
        }
    }
}
