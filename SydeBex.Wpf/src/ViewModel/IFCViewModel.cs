using GalroVik.API.Dto;
using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.Revit;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The IFC tools window: reads the doors of an IFC file (IfcImporterUtil), keeps their
    /// parameters and values on the server under the project's IFC link, and imports them into the
    /// project's doors through the mappings; the unique-key mapping identifies a door across
    /// imports.
    /// </summary>
    public class IFCViewModel : BimToolsViewModel
    {
        private bool _isFileSelected;
        private Mappingconfig _changedUniqueKey;

        /// <summary>
        /// The door parameters of the file read last; ReadAllDoors takes their values.
        /// </summary>
        private List<IfcDoorParameterDto> fileParameters;

        public bool IsFileSelected
        {
            get => _isFileSelected;
            set
            {
                _isFileSelected = value;
                OnPropertyChanged("IsFileSelected");
            }
        }

        /// <summary>
        /// The mapping set as unique key while the window is open.
        /// </summary>
        public Mappingconfig ChangedUniqueKey
        {
            get => _changedUniqueKey;
            set
            {
                _changedUniqueKey = value;
                OnPropertyChanged("ChangedUniqueKey");
            }
        }

        protected override string Source => "ifc";

        protected override async Task<List<RevitDoorParameter>> GetParameters(string projectId)
        {
            var parameters = await GetFromServer<List<IfcDoorParameterDto>>("projects/" + projectId + "/ifc/parameters");
            return parameters?.Select(p => new RevitDoorParameter { Id = p.Id, ProjectId = p.ProjectId, Name = p.Name, StorageType = p.StorageType, IsFamily = p.IsFamily }).ToList();
        }

        /// <summary>
        /// Clears the selections left from the last time the window was open.
        /// </summary>
        public void InitIfcToolsWindowEnv()
        {
            ResetSelections();
        }

        /// <summary>
        /// First import: reads the file's door parameters and links the project to IFC with them;
        /// the project comes back with its IfcId.
        /// </summary>
        public async Task ReadDoorPropertiesFromIfc(string fileName)
        {
            Project project = VML.ProjectViewModel.CurrentProject;
            fileParameters = IfcImporterUtil.ReadDoorProperties(fileName, project.Id);
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + project.Id + "/ifc", fileParameters);
            if (response.IsSuccessStatusCode)
            {
                VML.Mapper.Map(await response.Content.ReadAsAsync<ProjectDto>(), project);
                return;
            }
            Logger.ServerResponseError(response, nameof(ReadDoorPropertiesFromIfc));
        }

        /// <summary>
        /// A later import: the file's door parameters replace those kept for the project; the
        /// mappings stay.
        /// </summary>
        public async Task ReadDoorPropertiesFromIfc_AlreadyImported(string fileName)
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            fileParameters = IfcImporterUtil.ReadDoorProperties(fileName, projectId);
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + projectId + "/ifc/parameters", fileParameters);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(ReadDoorPropertiesFromIfc_AlreadyImported));
            }
        }

        /// <summary>
        /// Sends every door of the file read last with its parameter values.
        /// </summary>
        public async Task UploadDoors()
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            List<IfcMbeDoorDto> doors = IfcImporterUtil.ReadAllDoors(fileParameters, projectId);
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + projectId + "/ifc/doors", doors);
            if (response.IsSuccessStatusCode)
            {
                IfcAddDoorResponse result = await response.Content.ReadAsAsync<IfcAddDoorResponse>();
                Logger.Info($"{doors.Count} IFC doors sent: {result.UpdateCount} updated, {result.RemovedCount} removed.", nameof(UploadDoors));
                return;
            }
            Logger.ServerResponseError(response, nameof(UploadDoors));
        }

        /// <summary>
        /// Imports the uploaded doors into the project through the mappings. Doors whose unique key
        /// value another door has are left out and reported over the given window.
        /// </summary>
        public async Task GetDoorSyncUpdateFromIfc(string projectId, MBWindow window)
        {
            HttpResponseMessage response = await VML.Client.PostAsync("projects/" + projectId + "/ifc/import", null);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(GetDoorSyncUpdateFromIfc));
                return;
            }
            IfcSyncResultDto result = await response.Content.ReadAsAsync<IfcSyncResultDto>();
            if (result.SyncedDoorsCount > 0)
            {
                await ReloadDoors(projectId);
            }
            int duplicates = result.DuplicateKeyDoors?.Count() ?? 0;
            if (duplicates > 0)
            {
                MessageBox.Show(window, $"{duplicates} doors were not imported: another door has the same unique key value.", AppStrings.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Sets the mapping as the unique key when its parameter has a distinct, non-empty value on
        /// every door of the file read last; otherwise tells the user.
        /// </summary>
        public async Task TrySetMappingAsUnique(Mappingconfig mappingconfig)
        {
            if (!IsFileSelected || !IsUniqueParameter(mappingconfig.RevitField))
            {
                MessageBox.Show("This IFC field is not unique on the doors of the selected file.", AppStrings.Error, MessageBoxButton.OK);
                return;
            }
            Project project = VML.ProjectViewModel.CurrentProject;
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + project.Id + "/ifc/uniquekey", VML.Mapper.Map<MappingConfigDto>(mappingconfig));
            if (response.IsSuccessStatusCode)
            {
                project.IfcUniqueId = mappingconfig.RevitField;
                ChangedUniqueKey = mappingconfig;
                return;
            }
            Logger.ServerResponseError(response, nameof(TrySetMappingAsUnique));
        }

        private bool IsUniqueParameter(string parameterName)
        {
            IfcDoorParameterDto parameter = fileParameters?.FirstOrDefault(p => p.Name == parameterName);
            if (parameter == null)
            {
                return false;
            }
            List<string> values = IfcImporterUtil.GetDoorsWithSpecificProps(IfcImporterUtil.IfcDoors, new[] { parameter })
                .Select(d => d.DoorDetails.FirstOrDefault()?.Content).ToList();
            return values.All(v => !string.IsNullOrEmpty(v)) && values.Distinct().Count() == values.Count;
        }
    }
}
