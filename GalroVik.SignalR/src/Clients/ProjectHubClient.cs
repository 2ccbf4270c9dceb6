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
        public ProjectHubClient(ILogger<ProjectHubClient> logger,
                                SignalRConfig signalRConfig,
                                String token) : base(logger, signalRConfig, token, "projectHub") { }

        /// <summary>
        /// Sent without awaiting, so calling this right after construction can race the connection
        /// start.
        /// </summary>
        public void RegisterForProjectNotifications(string projectId)
        {
            hubConnection.SendAsync("RegisterToGroup", projectId);
        }

        public void UnregisterFromProjectNotifications(string projectId)
        {
            hubConnection.SendAsync("UnregisterFromGroup", projectId);
        }

        public void RegisterOnProjectAdd(Action<ProjectDto> handler)
        {
            hubConnection.On("OnProjectAdd", handler);
        }

        public void RegisterOnProjectUpdate(Action<ProjectDto> handler)
        {
            hubConnection.On("OnProjectUpdate", handler);
        }

        public void RegisterOnProjectDelete(Action<ProjectDto> handler)
        {
            hubConnection.On("OnProjectDelete", handler);
        }

        /// <summary>
        /// Add, change and delete of doors all carry a list, so one message can cover several
        /// doors.
        /// </summary>
        public void RegisterOnDoorAdd(Action<List<DoorDto>> handler)
        {
            hubConnection.On("OnDoorAdd", handler);
        }

        /// <summary>
        /// This hub sends the plural "OnDoorsChange"; the door hub sends the singular
        /// "OnDoorChange".
        /// </summary>
        public void RegisterOnDoorsUpdate(Action<List<DoorDto>> handler)
        {
            hubConnection.On("OnDoorsChange", handler);
        }

        public void RegisterOnDoorDelete(Action<List<DoorDto>> handler)
        {
            hubConnection.On("OnDoorDelete", handler);
        }

        public void RegisterOnProjectCodeDetailsAdd(Action<List<ProjectCodeDetailDto>> handler)
        {
            hubConnection.On("OnProjectCodeDetailAdd", handler);
        }

        public void RegisterOnProjectCodeUpdate(Action<ProjectCodeDetailDto> handler)
        {
            hubConnection.On("OnProjectCodeDetailUpdate", handler);
        }

        /// <summary>
        /// A single delete carries a string, while NotifyProjectCodeDetailDelete carries a list of
        /// code details.
        /// </summary>
        public void RegisterOnProjectCodeDelete(Action<string> handler)
        {
            hubConnection.On("OnProjectCodeDetailDelete", handler);
        }

        public void RegisterOnUnusedProjectCodeDelete(Action<List<ProjectCodeDetailDto>> handler)
        {
            hubConnection.On("NotifyProjectCodeDetailDelete", handler);
        }

        /// <summary>
        /// Named hardware bundle on the wire but deserialised as HardwarePackageDto.
        /// </summary>
        public void RegisterOnHardwareBundleAdd(Action<HardwarePackageDto> handler)
        {
            hubConnection.On("OnHardwareBundleAdd", handler);
        }

        public void RegisterOnHardwareBundleDelete(Action<string> handler)
        {
            hubConnection.On("OnHardwareBundleDelete", handler);
        }

        public void RegisterOnHardwareBundleUpdate(Action<HardwarePackageDto> handler)
        {
            hubConnection.On("OnHardwareBundleChange", handler);
        }
    }
}
