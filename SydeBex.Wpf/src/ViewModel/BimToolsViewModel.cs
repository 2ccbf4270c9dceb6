using GalroVik.API.Dto;
using GalroVik.API.Dto.Revit;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// What the Revit and IFC tools windows share: the template fields, the model's door
    /// parameters, the field mappings between them, the exportable views and the users of the
    /// linked model. Routes are projects/{id}/{Source}/..., Source being "revit" or "ifc"; the IFC
    /// users are the same list for both windows.
    /// </summary>
    public abstract class BimToolsViewModel : BaseViewModel
    {
        #region Member Variables
        private ICollection<DoorTemplateStructure> _templates;
        private ObservableCollection<RevitDoorParameter> _parameters;
        private RevitDoorParameter _selectedParameter;
        private DoorTemplateStructure _selectedTemplate;
        private bool _fromRevitDirection = true;
        private ObservableCollection<Mappingconfig> _mappingconfigs;
        private ObservableCollection<ProjectViewMapping> _exportableViews;
        private ObservableCollection<UserWrapperForIfc> _ifcUsers;
        #endregion

        #region Publics
        /// <summary>
        /// The project's door template fields that a model parameter can be mapped to.
        /// </summary>
        public ICollection<DoorTemplateStructure> Templates
        {
            get => _templates;
            set
            {
                _templates = value;
                OnPropertyChanged("Templates");
            }
        }

        /// <summary>
        /// The door parameters of the linked model.
        /// </summary>
        public ObservableCollection<RevitDoorParameter> Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                OnPropertyChanged("Parameters");
            }
        }

        public RevitDoorParameter SelectedParameter
        {
            get => _selectedParameter;
            set
            {
                _selectedParameter = value;
                OnPropertyChanged("SelectedParameter");
            }
        }

        public DoorTemplateStructure SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                _selectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Direction of the next mapping created: true when the model supplies the value.
        /// </summary>
        public bool FromRevitDirection
        {
            get => _fromRevitDirection;
            set
            {
                _fromRevitDirection = value;
                OnPropertyChanged("FromRevitDirection");
            }
        }

        public ObservableCollection<Mappingconfig> Mappingconfigs
        {
            get => _mappingconfigs;
            set
            {
                _mappingconfigs = value;
                OnPropertyChanged("Mappingconfigs");
            }
        }

        public ObservableCollection<ProjectViewMapping> ExportableViews
        {
            get => _exportableViews;
            set
            {
                _exportableViews = value;
                OnPropertyChanged("ExportableViews");
            }
        }

        /// <summary>
        /// The project's users, each marked when it is a user of the linked model project.
        /// </summary>
        public ObservableCollection<UserWrapperForIfc> IfcUsers
        {
            get => _ifcUsers;
            set
            {
                _ifcUsers = value;
                OnPropertyChanged("IfcUsers");
            }
        }
        #endregion

        /// <summary>
        /// Route segment of the linked model kind: "revit" or "ifc".
        /// </summary>
        protected abstract string Source { get; }

        /// <summary>
        /// The door parameters of the linked model as stored for the project.
        /// </summary>
        protected abstract Task<List<RevitDoorParameter>> GetParameters(string projectId);

        protected void ResetSelections()
        {
            SelectedParameter = null;
            SelectedTemplate = null;
        }

        /// <summary>
        /// Loads every tab of the tools window. A list whose request fails is shown empty.
        /// </summary>
        public async Task LoadToolsWindowContent()
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            Templates = await GetFromServer<ICollection<DoorTemplateStructure>>("projects/" + projectId + "/doortemplate/revit");
            Parameters = new ObservableCollection<RevitDoorParameter>(await GetParameters(projectId) ?? new List<RevitDoorParameter>());
            var mappings = await GetFromServer<List<MappingConfigDto>>("projects/" + projectId + "/" + Source + "/mappingconfigs");
            Mappingconfigs = new ObservableCollection<Mappingconfig>(VML.Mapper.Map<List<Mappingconfig>>(mappings ?? new List<MappingConfigDto>()));
            var views = await GetFromServer<List<ProjectViewMappingDto>>("projects/" + projectId + "/" + Source + "/viewmappings");
            ExportableViews = new ObservableCollection<ProjectViewMapping>(VML.Mapper.Map<List<ProjectViewMapping>>(views ?? new List<ProjectViewMappingDto>()));
            IfcUsers = await GetIfcUsers(projectId);
        }

        /// <summary>
        /// Marks every user of the project that is in the linked model project.
        /// </summary>
        private async Task<ObservableCollection<UserWrapperForIfc>> GetIfcUsers(string projectId)
        {
            var ifcUsers = await GetFromServer<List<IfcMbeUserInProjectDto>>("projects/" + projectId + "/ifc/users") ?? new List<IfcMbeUserInProjectDto>();
            var projectUserIds = VML.ProjectViewModel.CurrentProject.UsersInProject.Select(u => u.UserId).ToList();
            var users = await VML.UserViewModel.GetUsers();
            return new ObservableCollection<UserWrapperForIfc>(users
                .Where(u => projectUserIds.Contains(u.Id))
                .Select(u => new UserWrapperForIfc { User = u, IsInIfc = ifcUsers.Any(i => i.UserId == u.Id) }));
        }

        /// <summary>
        /// Saves the export flag of a view; the check box has already changed it.
        /// </summary>
        public async Task UpdateRevitProjectViewMapping(ProjectViewMapping projectViewMapping)
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + projectId + "/" + Source + "/viewmappings/" + projectViewMapping.Id,
                VML.Mapper.Map<ProjectViewMappingDto>(projectViewMapping));
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(UpdateRevitProjectViewMapping));
            }
        }

        /// <summary>
        /// Maps the selected model parameter to the selected template field. A template field takes
        /// one mapping only; nothing is sent unless both are selected.
        /// </summary>
        public async Task CreateMapping()
        {
            if (SelectedParameter == null || SelectedTemplate == null)
            {
                return;
            }
            Mappingconfig existing = Mappingconfigs.FirstOrDefault(m => m.MitaNorFieldName == SelectedTemplate.FieldName);
            if (existing != null)
            {
                MessageBox.Show(existing.RevitField == SelectedParameter.Name ? AppStrings.MappingAlreadyExists : AppStrings.AlreadyExistingMitanorField,
                    AppStrings.Error, MessageBoxButton.OK);
                return;
            }
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            var mapping = new Mappingconfig
            {
                ProjectId = projectId,
                RevitField = SelectedParameter.Name,
                IsFamily = SelectedParameter.IsFamily,
                MitaNorFieldName = SelectedTemplate.FieldName,
                MitaNorHeader = SelectedTemplate.Header,
                FromRevitDirection = FromRevitDirection
            };
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + projectId + "/" + Source + "/mappingconfigs", VML.Mapper.Map<MappingConfigDto>(mapping));
            if (response.IsSuccessStatusCode)
            {
                // The server's copy carries the Id that RemoveMapping deletes by.
                Mappingconfigs.Add(VML.Mapper.Map<Mappingconfig>(await response.Content.ReadAsAsync<MappingConfigDto>()));
                ResetSelections();
                return;
            }
            Logger.ServerResponseError(response, nameof(CreateMapping));
        }

        public async Task RemoveMapping(Mappingconfig mappingconfig)
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage response = await VML.Client.DeleteAsync("projects/" + projectId + "/" + Source + "/mappingconfigs/" + mappingconfig.Id);
            if (response.IsSuccessStatusCode)
            {
                Mappingconfigs.Remove(mappingconfig);
                return;
            }
            Logger.ServerResponseError(response, nameof(RemoveMapping));
        }

        public async Task AddIfcProjectUser(UserWrapperForIfc user)
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + projectId + "/ifc/users", new IfcMbeUserInProjectDto { UserId = user.User.Id });
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(AddIfcProjectUser));
            }
        }

        public async Task RemoveIfcProjectUser(UserWrapperForIfc user)
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage response = await VML.Client.DeleteAsync("projects/" + projectId + "/ifc/users/" + user.User.Id);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, nameof(RemoveIfcProjectUser));
            }
        }

        /// <summary>
        /// Reloads the project's doors after a sync changed them, as the doors header bar's reload
        /// button does.
        /// </summary>
        protected async Task ReloadDoors(string projectId)
        {
            await VML.DoorViewModel.GetAllDoors(projectId);
            VML.DoorPage?.DoorsGrid.Items.Refresh();
        }
    }
}
