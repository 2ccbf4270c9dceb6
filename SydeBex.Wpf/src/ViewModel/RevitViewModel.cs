using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Models.Dto;
using GalroVik.API.Dto.RequestModels;
using GalroVik.API.Dto.Revit;
using SydeBex.Wpf.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The Revit tools window: door import from and export to the project's Revit model, whose
    /// data the Revit add-in keeps on the server; the drawing file; disconnecting the project.
    /// </summary>
    public class RevitViewModel : BimToolsViewModel
    {
        private string _notifyText;

        /// <summary>
        /// The door page's notice of the last sync made from Revit.
        /// </summary>
        public string NotifyText
        {
            get => _notifyText;
            set
            {
                _notifyText = value;
                OnPropertyChanged("NotifyText");
            }
        }

        protected override string Source => "revit";

        protected override async Task<List<RevitDoorParameter>> GetParameters(string projectId)
        {
            var parameters = await GetFromServer<List<RevitDoorParameterDto>>("projects/" + projectId + "/revit/parameters");
            return VML.Mapper.Map<List<RevitDoorParameter>>(parameters ?? new List<RevitDoorParameterDto>());
        }

        /// <summary>
        /// Clears the selections left from the last time the window was open.
        /// </summary>
        public void InitRevitToolsWindowEnv()
        {
            ResetSelections();
        }

        /// <summary>
        /// Applies the mapped Revit values to the project's doors. Returns the doors changed (empty
        /// when already in sync), or null when the request fails.
        /// </summary>
        public async Task<List<DoorDto>> GetDoorSyncUpdateFromRevit(string projectId)
        {
            HttpResponseMessage response = await VML.Client.PostAsync("projects/" + projectId + "/revit/import", null);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(GetDoorSyncUpdateFromRevit));
                return null;
            }
            List<DoorDto> doors = await response.Content.ReadAsAsync<List<DoorDto>>();
            if (doors?.Count > 0)
            {
                await ReloadDoors(projectId);
            }
            return doors;
        }

        /// <summary>
        /// Sends the values of the mappings toward Revit; throws when the request fails, so the
        /// window shows no success.
        /// </summary>
        public async Task GetDoorSyncUpdateToRevit(string projectId)
        {
            HttpResponseMessage response = await VML.Client.PostAsync("projects/" + projectId + "/revit/export", null);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(GetDoorSyncUpdateToRevit));
            }
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The last sync log of a Revit project, or null.
        /// </summary>
        public async Task<SyncLog> GetLastSyncLog(string revitId)
        {
            SyncLogDto syncLog = await GetFromServer<SyncLogDto>("revit/project/" + revitId + "/synclog");
            return syncLog == null ? null : VML.Mapper.Map<SyncLog>(syncLog);
        }

        /// <summary>
        /// Opens the project's drawing file in the browser.
        /// </summary>
        public void OpenDrawingFile()
        {
            VML.DoorProjectDocumentFlyoutViewModel.DownloadRevitDWFFromBrowser();
        }

        /// <summary>
        /// Unlinks the project from its Revit model: true when done, false when the user may not,
        /// null when the server fails.
        /// </summary>
        public async Task<bool?> DisconnectFromRevit()
        {
            Project project = VML.ProjectViewModel.CurrentProject;
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + project.Id + "/revit/disconnect",
                new RevitProjectIdReqDto { RevitProjectId = project.RevitId });
            if (response.IsSuccessStatusCode)
            {
                project.RevitId = null;
                return true;
            }
            Logger.ServerResponseError(response, nameof(DisconnectFromRevit));
            if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return false;
            }
            return null;
        }
    }
}
