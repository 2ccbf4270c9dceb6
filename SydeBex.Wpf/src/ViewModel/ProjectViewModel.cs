using GalroVik.API.Dto;
using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.RequestModels;
using GalroVik.API.Dto.User;
using Microsoft.AspNetCore.SignalR.Client;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.RealTimeUpdate;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.ViewModel.Filtering;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The projects list and the current project: create, update, delete, its users and their
    /// roles, revisions, the opened and closed records, and the live updates while it is open.
    /// </summary>
    public class ProjectViewModel : BaseViewModel
    {
        private ObservableCollection<Project> _projects = new ObservableCollection<Project>();
        private CollectionView _projectsView;
        private Project _currentProject;
        private int _selectedLanguageId;
        private ObservableCollection<ProjectUser> _projectUsers = new ObservableCollection<ProjectUser>();
        private ObservableCollection<ProjectUser> _selectedUsers;
        private UserRole _selectedRole;
        private DateTime _lastLogInTime;
        private ProjectActivityDto _openedRecord;
        private string _notifiedProjectId;
        private bool _projectHubConnected;
        private bool _doorHubConnected;

        /// <summary>
        /// Project roles (UserInProject.RoleId): "1" admin, "3" write, "2" read-only.
        /// </summary>
        private const string AdminRole = "1";

        public ProjectViewModel()
        {
            ProjectsView = (CollectionView)CollectionViewSource.GetDefaultView(projects);
        }

        #region Properties
        public ObservableCollection<Project> projects
        {
            get => _projects;
            set
            {
                _projects = value;
                OnPropertyChanged("projects");
            }
        }

        public CollectionView ProjectsView
        {
            get => _projectsView;
            set
            {
                _projectsView = value;
                OnPropertyChanged("ProjectsView");
            }
        }

        /// <summary>
        /// The view's current item follows a project of the list, so the edit flyout
        /// (ProjectsView.CurrentItem) edits this one; a new project not in the list leaves it.
        /// </summary>
        public Project CurrentProject
        {
            get => _currentProject;
            set
            {
                if (value != _currentProject)
                {
                    _currentProject = value;
                    SelectedLanguageId = value?.LanguageId ?? 0;
                    if (value != null && ProjectsView != null && ProjectsView.Contains(value))
                    {
                        ProjectsView.MoveCurrentTo(value);
                    }
                    OnPropertyChanged("CurrentProject");
                }
            }
        }

        /// <summary>
        /// The sort member path of the projects grid's current column.
        /// </summary>
        public string SelectedColumnHeader { get; set; }

        /// <summary>
        /// The language chosen for the current project; it starts as the project's own.
        /// </summary>
        public int SelectedLanguageId
        {
            get => _selectedLanguageId;
            set
            {
                _selectedLanguageId = value;
                OnPropertyChanged("SelectedLanguageId");
            }
        }

        public ObservableCollection<ProjectUser> ProjectUsers
        {
            get => _projectUsers;
            set
            {
                _projectUsers = value;
                OnPropertyChanged("ProjectUsers");
            }
        }

        public ObservableCollection<ProjectUser> SelectedUsers
        {
            get => _selectedUsers;
            set
            {
                _selectedUsers = value;
                OnPropertyChanged("SelectedUsers");
            }
        }

        /// <summary>
        /// The role picked in UserRolePopup, given to the users added or changed.
        /// </summary>
        public UserRole SelectedRole
        {
            get => _selectedRole;
            set
            {
                _selectedRole = value;
                OnPropertyChanged("SelectedRole");
            }
        }

        /// <summary>
        /// When the current user opened the project, as the server recorded it.
        /// </summary>
        public DateTime LastLogInTime
        {
            get => _lastLogInTime;
            set
            {
                _lastLogInTime = value;
                OnPropertyChanged("LastLogInTime");
            }
        }
        #endregion

        #region Projects
        public async Task<bool> GetProjects()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("projects");
            if (response.IsSuccessStatusCode)
            {
                var dtos = await response.Content.ReadAsAsync<List<ProjectDto>>();
                projects = VML.Mapper.Map<ObservableCollection<Project>>(dtos);
                ProjectsView = (CollectionView)CollectionViewSource.GetDefaultView(projects);
                // The current project becomes its instance in the new list.
                CurrentProject = CurrentProject == null ? null : projects.FirstOrDefault(p => p.Id == CurrentProject.Id);
                return true;
            }
            Logger.ServerResponseError(response, "GetProjects");
            return false;
        }

        /// <summary>
        /// Saves the new CurrentProject with the fields chosen in the template editor; its creator
        /// is its admin.
        /// </summary>
        public async Task AddNewProject()
        {
            string userId = VML.UserViewModel.LoggedInUser.Id;
            CurrentProject.UserId = userId;
            CurrentProject.ProjectDoorStructure = VML.DoorTemplateViewModel.SelectedStructure.ToList();
            CurrentProject.UsersInProject = new List<UserInProject>
            {
                new UserInProject { Id = userId, UserId = userId, RoleId = AdminRole, Active = true }
            };
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects", VML.Mapper.Map<ProjectDto>(CurrentProject));
            if (response.IsSuccessStatusCode)
            {
                Project project = VML.Mapper.Map<Project>(await response.Content.ReadAsAsync<ProjectDto>());
                // The hub may have added it already.
                OnProjectAdd(project);
                CurrentProject = projects.First(p => p.Id == project.Id);
            }
            else
            {
                Logger.ServerResponseError(response, "AddNewProject");
            }
        }

        /// <summary>
        /// Saves CurrentProject unless a field of its door structure has an empty header.
        /// </summary>
        public async Task<bool> UpdateProjectWithValidations()
        {
            if (CurrentProject.ProjectDoorStructure.Any(s => string.IsNullOrWhiteSpace(s.Header)))
            {
                MessageBox.Show(AppStrings.TemplateHeaderContentError, AppStrings.EditProject, MessageBoxButton.OK);
                return false;
            }

            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + CurrentProject.Id, VML.Mapper.Map<ProjectDto>(CurrentProject));
            if (response.IsSuccessStatusCode)
            {
                await ApplyServerCopy(response);
                return true;
            }
            Logger.ServerResponseError(response, "UpdateProjectWithValidations");
            return false;
        }

        /// <summary>
        /// The fields of the template editor become the project's door structure and are saved.
        /// </summary>
        public async Task<bool> SetProjectDoorStructure()
        {
            CurrentProject.ProjectDoorStructure = VML.DoorTemplateViewModel.SelectedStructure.ToList();
            if (!await UpdateProjectWithValidations())
            {
                return false;
            }
            ExtractProjectTemplateInfo();
            return true;
        }

        public async Task DeleteCurrentProject()
        {
            HttpResponseMessage response = await VML.Client.DeleteAsync("projects/" + CurrentProject.Id);
            if (response.IsSuccessStatusCode)
            {
                OnProjectDelete(CurrentProject.Id);
            }
            else
            {
                Logger.ServerResponseError(response, "DeleteCurrentProject");
            }
        }

        /// <summary>
        /// The server's copy of the project is written into CurrentProject, the instance the list
        /// and the grid share.
        /// </summary>
        private async Task ApplyServerCopy(HttpResponseMessage response)
        {
            ProjectDto dto = await response.Content.ReadAsAsync<ProjectDto>();
            if (dto != null)
            {
                VML.Mapper.Map(dto, CurrentProject);
            }
            ProjectsView.Refresh();
        }

        /// <summary>
        /// The drop-down lists the languages in id order (SelectedIndex + 1); -1 is no choice.
        /// </summary>
        public void SetProjectLanguage(int index)
        {
            if (index < 0)
            {
                return;
            }
            SelectedLanguageId = index + 1;
            CurrentProject.LanguageId = SelectedLanguageId;
        }
        #endregion

        #region Template
        public List<DoorTemplateStructure> GetDoorPackageFields()
        {
            return CurrentProject.ProjectDoorStructure.Where(s => s.IsDoorPackage).OrderBy(s => s.ColumnOrder).ToList();
        }

        public bool IsDoorPackage(string fieldName)
        {
            return CurrentProject.ProjectDoorStructure.Any(s => s.FieldName.Equals(fieldName) && s.IsDoorPackage);
        }

        /// <summary>
        /// Gives the door package view model the package fields of the current project.
        /// </summary>
        public void ExtractProjectTemplateInfo()
        {
            VML.DoorPackageViewModel.doorPackageFields = GetDoorPackageFields();
        }
        #endregion

        #region Roles
        /// <summary>
        /// True when the signed-in user is an admin member of the current project, or when the
        /// project is not saved yet (no Id): its creator becomes its admin.
        /// </summary>
        public bool IsAnAdminUser()
        {
            if (CurrentProject == null)
                return false;
            string userId = VML.UserViewModel.LoggedInUser?.Id;
            return CurrentProject.Id == null || CurrentProject.UsersInProject.Any(u => u.Id == userId && u.RoleId == AdminRole);
        }

        public void ShowAdminPermissionError()
        {
            MessageBox.Show(AppStrings.AdminPermissionErrorMessageContent, AppStrings.AdminPermissionErrorMessageHeader, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        #endregion

        #region Users
        public async Task<bool> GetProjectUsers()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("projects/" + CurrentProject.Id + "/users");
            if (response.IsSuccessStatusCode)
            {
                var users = VML.Mapper.Map<List<User>>(await response.Content.ReadAsAsync<List<UserDto>>());
                ProjectUsers = new ObservableCollection<ProjectUser>(users.Select(u => new ProjectUser { User = u }));
                // The add-user page lists the system users (GET allUsers) to choose from.
                return await VML.UserViewModel.LoadUsersAsync();
            }
            Logger.ServerResponseError(response, "GetProjectUsers");
            return false;
        }

        /// <summary>
        /// Adds the users selected in the system users list with SelectedRole.
        /// </summary>
        public async Task AddUsersToProject()
        {
            List<User> users = VML.UserViewModel.SelectedUsers?.ToList();
            if (users == null || SelectedRole == null)
            {
                return;
            }
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + CurrentProject.Id + "/users", Memberships(users.Select(u => u.Id)));
            if (response.IsSuccessStatusCode)
            {
                await SetUsersInProject(response);
                ProjectUsers.AddAll(users.Select(u => new ProjectUser { User = u }));
            }
            else
            {
                Logger.ServerResponseError(response, "AddUsersToProject");
            }
        }

        /// <summary>
        /// Gives SelectedRole to the selected project users.
        /// </summary>
        public async Task UpdateProjectUserRoles()
        {
            if (SelectedUsers == null || SelectedRole == null)
            {
                return;
            }
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + CurrentProject.Id + "/users", Memberships(SelectedUsers.Select(u => u.User.Id)));
            if (response.IsSuccessStatusCode)
            {
                await SetUsersInProject(response);
            }
            else
            {
                Logger.ServerResponseError(response, "UpdateProjectUserRoles");
            }
        }

        public async Task RemoveUsers()
        {
            // A copy: removing rows changes the grid's selection, which replaces SelectedUsers.
            foreach (ProjectUser projectUser in SelectedUsers?.ToList() ?? new List<ProjectUser>())
            {
                string userId = projectUser.User.Id;
                HttpResponseMessage response = await VML.Client.DeleteAsync("projects/" + CurrentProject.Id + "/users/" + userId);
                if (response.IsSuccessStatusCode)
                {
                    ProjectUsers.Remove(projectUser);
                    CurrentProject.UsersInProject.RemoveAll(u => u.Id == userId);
                }
                else
                {
                    Logger.ServerResponseError(response, "RemoveUsers");
                }
            }
        }

        private List<UserInProjectDto> Memberships(IEnumerable<string> userIds)
        {
            return userIds.Select(id => new UserInProjectDto { ProjectId = CurrentProject.Id, UserId = id, RoleId = SelectedRole.RoleId, Active = true }).ToList();
        }

        /// <summary>
        /// The server answers a membership change with the project's members.
        /// </summary>
        private async Task SetUsersInProject(HttpResponseMessage response)
        {
            var members = await response.Content.ReadAsAsync<List<UserInProjectDto>>();
            CurrentProject.UsersInProject = VML.Mapper.Map<List<UserInProject>>(members);
        }
        #endregion

        #region Revisions
        /// <summary>
        /// Locks the project at a new revision; CurrentProject then carries that revision.
        /// </summary>
        public async Task<bool> CreateRevision(string revision, string description)
        {
            var request = new RevLockRequestDto { Revision = revision, Description = description, HasRevLock = true };
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + CurrentProject.Id + "/revision", request);
            if (response.IsSuccessStatusCode)
            {
                await ApplyServerCopy(response);
                return true;
            }
            Logger.ServerResponseError(response, "CreateRevision");
            return false;
        }

        /// <summary>
        /// The revision page starts afresh for the opened project.
        /// </summary>
        public void SetupRevisionInfo()
        {
            VML.RevisionViewModel.CleanRevisionData();
            VML.RevisionViewModel.CurrentRevision = null;
            VML.RevisionViewModel.SelectedField = null;
        }
        #endregion

        #region Opened and closed records
        public async Task AddProjectOpenedRecord()
        {
            var record = new ProjectActivityDto
            {
                ProjectId = CurrentProject.Id,
                UserId = VML.UserViewModel.LoggedInUser.Id,
                CompanyId = VML.CompaniesViewModel.userCompany?.Id,
                TimeOpened = DateTime.Now,
            };
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("projects/" + record.ProjectId + "/activities", record);
            if (response.IsSuccessStatusCode)
            {
                _openedRecord = await response.Content.ReadAsAsync<ProjectActivityDto>();
                LastLogInTime = _openedRecord.TimeOpened;
            }
            else
            {
                Logger.ServerResponseError(response, "AddProjectOpenedRecord");
            }
        }

        /// <summary>
        /// Closes the opened record once (leaving the project and exiting both call this); the
        /// server answers with the user's total time in the project.
        /// </summary>
        public async Task AddProjectClosedRecord()
        {
            ProjectActivityDto record = _openedRecord;
            _openedRecord = null;
            if (record == null)
            {
                return;
            }
            record.TimeClosed = DateTime.Now;
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("projects/" + record.ProjectId + "/activities/" + record.Id, record);
            if (response.IsSuccessStatusCode)
            {
                var duration = await response.Content.ReadAsAsync<UserProjectDurationDto>();
                Logger.Info(duration?.ProjectName + " " + duration?.Duration, "AddProjectClosedRecord");
            }
            else
            {
                Logger.ServerResponseError(response, "AddProjectClosedRecord");
            }
        }
        #endregion

        #region Filters
        /// <summary>
        /// Filter actions go to the door grid while the project is open.
        /// </summary>
        public void SetFilters()
        {
            VML.FilterViewModel.SetCurrentFilter(CurrentFilterType.DOOR_GRID);
        }

        /// <summary>
        /// Back on the projects page, filter actions go to the projects grid again.
        /// </summary>
        public void GetFilters()
        {
            VML.FilterViewModel.SetCurrentFilter(CurrentFilterType.PROJECT_GRID);
        }
        #endregion

        #region Live updates
        /// <summary>
        /// Creates the hub clients on first use. A client can only join the project's group once
        /// connected, so each joins when its connection is up (also after a reconnect).
        /// </summary>
        public void RegisterForNotifications()
        {
            _notifiedProjectId = CurrentProject.Id;
            if (VML.ProjectHub == null)
            {
                VML.ProjectHub = ProjectHubRegistration.GetRegisteredProjectHub(VML.Token);
                VML.ProjectHub.StateChanged += state =>
                {
                    _projectHubConnected = state == HubConnectionState.Connected;
                    RegisterConnectedHubs();
                };
                VML.DoorHub = DoorHubRegistration.GetRegisteredDoorHub(VML.Token);
                VML.DoorHub.StateChanged += state =>
                {
                    _doorHubConnected = state == HubConnectionState.Connected;
                    RegisterConnectedHubs();
                };
            }
            RegisterConnectedHubs();
        }

        private void RegisterConnectedHubs()
        {
            string projectId = _notifiedProjectId;
            if (projectId == null)
            {
                return;
            }
            if (_projectHubConnected)
            {
                VML.ProjectHub.RegisterForProjectNotifications(projectId);
            }
            if (_doorHubConnected)
            {
                VML.DoorHub.RegisterForDoorNotifications(projectId);
            }
        }

        public void UnregisterFromNotifications()
        {
            string projectId = _notifiedProjectId;
            _notifiedProjectId = null;
            if (projectId == null)
            {
                return;
            }
            if (_projectHubConnected)
            {
                VML.ProjectHub.UnregisterFromProjectNotifications(projectId);
            }
            if (_doorHubConnected)
            {
                VML.DoorHub.UnregisterFromDoorNotifications(projectId);
            }
        }

        public void OnProjectAdd(Project project)
        {
            if (!projects.Any(p => p.Id == project.Id))
            {
                projects.Add(project);
            }
        }

        public void OnProjectUpdate(Project project)
        {
            bool isCurrent = CurrentProject?.Id == project.Id;
            projects.ReplaceItem(p => p.Id == project.Id, project);
            if (isCurrent)
            {
                CurrentProject = project;
            }
        }

        public void OnProjectDelete(string projectId)
        {
            Project project = projects.FirstOrDefault(p => p.Id == projectId);
            if (project == null)
            {
                return;
            }
            projects.Remove(project);
            // Removing the view's current item moves it to a neighbour.
            if (CurrentProject == project)
            {
                CurrentProject = ProjectsView.CurrentItem as Project;
            }
        }
        #endregion
    }
}
