/*
 * Binds the project hub at the "projectHub" path. A project group can be joined and left, and
 * typed handlers can be attached for project, door, project code detail and hardware bundle
 * messages. Each Register method maps one ProjectHubMethod name to the given callback. The payload
 * is deserialized with Newtonsoft into the callback's parameter type, so the DTO shape must match
 * what the server sends.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;
using GalroVik.SignalR.Config;
using System;
using System.Collections.Generic;

namespace GalroVik.SignalR.Clients
{
    public class ProjectHubClient : BaseHubClient
    {
        /// <summary>
        /// ILogger&lt;T&gt; is covariant, so this ILogger&lt;ProjectHubClient&gt; passes to the
        /// base constructor and logs under the ProjectHubClient category.
        /// </summary>
        public ProjectHubClient(ILogger<ProjectHubClient> logger,
                                SignalRConfig signalRConfig,
                                String token) : base(logger, signalRConfig, token, HubEndpoint.ProjectHub) { }

        public void RegisterForProjectNotifications(string projectId)
        {
            // Not awaited, and the send needs a Connected connection, which StateChanged reports.
            hubConnection.SendAsync(ProjectHubMethod.RegisterToGroup, projectId);
        }

        public void UnregisterFromProjectNotifications(string projectId)
        {
            hubConnection.SendAsync(ProjectHubMethod.UnregisterFromGroup, projectId);
        }

        public void RegisterOnProjectAdd(Action<ProjectDto> handler)
        {
            // Each call adds another handler for the name, so registering twice makes both run for
            // one message. The subscription returned by On is dropped, so a single handler cannot
            // be removed later.
            hubConnection.On(ProjectHubMethod.OnProjectAdd, handler);
        }

        public void RegisterOnProjectUpdate(Action<ProjectDto> handler)
        {
            hubConnection.On(ProjectHubMethod.OnProjectUpdate, handler);
        }

        public void RegisterOnProjectDelete(Action<ProjectDto> handler)
        {
            hubConnection.On(ProjectHubMethod.OnProjectDelete, handler);
        }

        public void RegisterOnDoorAdd(Action<List<DoorDto>> handler)
        {
            // These door messages arrive on the project hub's connection, separately from those
            // handled by DoorHubClient.
            hubConnection.On(ProjectHubMethod.OnDoorAdd, handler);
        }

        public void RegisterOnDoorsUpdate(Action<List<DoorDto>> handler)
        {
            hubConnection.On(ProjectHubMethod.OnDoorsChange, handler);
        }

        public void RegisterOnDoorDelete(Action<List<DoorDto>> handler)
        {
            hubConnection.On(ProjectHubMethod.OnDoorDelete, handler);
        }

        public void RegisterOnProjectCodeDetailsAdd(Action<List<ProjectCodeDetailDto>> handler)
        {
            hubConnection.On(ProjectHubMethod.OnProjectCodeDetailAdd, handler);
        }

        public void RegisterOnProjectCodeUpdate(Action<ProjectCodeDetailDto> handler)
        {
            hubConnection.On(ProjectHubMethod.OnProjectCodeDetailUpdate, handler);
        }

        public void RegisterOnProjectCodeDelete(Action<string> handler)
        {
            hubConnection.On(ProjectHubMethod.OnProjectCodeDetailDelete, handler);
        }

        public void RegisterOnUnusedProjectCodeDelete(Action<List<ProjectCodeDetailDto>> handler)
        {
            // Listens on NotifyProjectCodeDetailDelete rather than OnProjectCodeDetailDelete, and
            // receives a list of details instead of a single string.
            hubConnection.On(ProjectHubMethod.NotifyProjectCodeDetailDelete, handler);
        }

        public void RegisterOnHardwareBundleAdd(Action<HardwarePackageDto> handler)
        {
            hubConnection.On(ProjectHubMethod.OnHardwareBundleAdd, handler);
        }

        public void RegisterOnHardwareBundleDelete(Action<string> handler)
        {
            hubConnection.On(ProjectHubMethod.OnHardwareBundleDelete, handler);
        }

        public void RegisterOnHardwareBundleUpdate(Action<HardwarePackageDto> handler)
        {
            hubConnection.On(ProjectHubMethod.OnHardwareBundleChange, handler);
        }
    }
}
