#pragma warning disable 1570,1591
namespace SydeBex.Wpf.ViewModel
{
    using GalroVik.API.Dto.Door;
    using GalroVik.API.Dto.Project;
    using GalroVik.API.Dto.RequestModels;
    using SydeBex.Wpf.Extension;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Models.Proxy;
    using SydeBex.Wpf.Utils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using SystemCodeDetailDto = GalroVik.API.Dto.ProducerBackOffice.SystemCodeDetailViewDto;

    /// <summary>
    /// The system codes and the codes of the current project. A value typed or picked in a field
    /// that has codes becomes a project code (taken from the system code of the same field and name
    /// when there is one). CodeDetails lists both kinds for the codes flyout.
    /// </summary>
    public class ProjectCodeViewModel : BaseViewModel
    {
        private List<SystemCodeDetail> _systemCodeDetails = new List<SystemCodeDetail>();
        private ObservableProjectCodeDetailCollection _projectCodeDetails = new ObservableProjectCodeDetailCollection();
        // Field and value of the codes being created, so two edits of one value send one request.
        private readonly HashSet<string> _pendingCodes = new HashSet<string>();
        private CodeDetail _currentCodeDetail;
        private string _selectedField;
        private string _projectCodeName;
        private string _projectCodeDescription;
        private string _errorMessage;

        #region Properties
        /// <summary>
        /// Project codes and system codes together; rebuilt in place, so views over it stay valid.
        /// </summary>
        public ObservableCollection<CodeDetail> CodeDetails { get; } = new ObservableCollection<CodeDetail>();

        public ObservableProjectCodeDetailCollection ProjectCodeDetails
        {
            get => _projectCodeDetails;
            set
            {
                if (_projectCodeDetails != value)
                {
                    _projectCodeDetails = value;
                    OnPropertyChanged("ProjectCodeDetails");
                }
            }
        }

        /// <summary>
        /// The code chosen in the flyout; the edit flyout changes its Name and Description.
        /// </summary>
        public CodeDetail CurrentCodeDetail
        {
            get => _currentCodeDetail;
            set
            {
                if (_currentCodeDetail != value)
                {
                    _currentCodeDetail = value;
                    OnPropertyChanged("CurrentCodeDetail");
                }
            }
        }

        /// <summary>
        /// The field whose codes the flyout lists, as a door template field name.
        /// </summary>
        public string SelectedField { get => _selectedField; set { _selectedField = value; OnPropertyChanged("SelectedField"); } }

        /// <summary>
        /// Name and description of a code being created.
        /// </summary>
        public string ProjectCodeName { get => _projectCodeName; set { _projectCodeName = value; OnPropertyChanged("ProjectCodeName"); } }

        public string ProjectCodeDescription { get => _projectCodeDescription; set { _projectCodeDescription = value; OnPropertyChanged("ProjectCodeDescription"); } }

        public string ErrorMessage { get => _errorMessage; set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); } }

        /// <summary>
        /// Filter of the codes list: the codes of SelectedField that are not hidden.
        /// </summary>
        public Predicate<object> AcceptableInTheList => item => item is CodeDetail code && code.FieldName == SelectedField && !code.Invisible;
        #endregion

        #region Loading
        public async Task<bool> GetSystemCodeDetails()
        {
            var response = await VML.Client.GetAsync("systemCodeDetails");
            if (response.IsSuccessStatusCode)
            {
                var dtos = await response.Content.ReadAsAsync<List<SystemCodeDetailDto>>();
                _systemCodeDetails = VML.Mapper.Map<List<SystemCodeDetail>>(dtos);
                RefreshCodeDetails();
                return true;
            }

            Logger.ServerResponseError(response, "GetSystemCodeDetails");
            return false;
        }

        public async Task<bool> GetProjectCodeDetailByProjectId()
        {
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/projectCodes");
                if (response.IsSuccessStatusCode)
                {
                    var dtos = await response.Content.ReadAsAsync<List<ProjectCodeDetailDto>>();
                    ProjectCodeDetails = VML.Mapper.Map<ObservableProjectCodeDetailCollection>(dtos);
                    RefreshCodeDetails();
                    return true;
                }

                Logger.ServerResponseError(response, "GetProjectCodeDetailByProjectId");
            }

            return false;
        }

        /// <summary>
        /// Fetches the system codes again and adds every one the current project, as the server
        /// has its codes, has no code of yet to the project codes, in one request.
        /// </summary>
        public async Task LoadSystemCodes()
        {
            var projectCodes = await GetSystemCodeDetails() ? await GetProjectList<ProjectCodeDetail, ProjectCodeDetailDto>("projectCodes") : null;
            if (projectCodes == null)
            {
                ProjectActionSuccessful = false;
                return;
            }

            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            var missing = ProjectCodeUtil.GetMissingSystemCodes(projectCodes, _systemCodeDetails);
            if (missing.Count == 0)
            {
                return;
            }

            var dtos = missing.Select(s => new ProjectCodeDetailDto
            {
                ProjectId = projectId,
                SystemCodeId = s.SystemCodeId,
                FieldName = s.FieldName,
                Name = s.Name,
                Description = s.Description
            }).ToList();
            var response = await VML.Client.PostAsJsonAsync("projects/" + projectId + "/projectCodes/all", dtos);
            ProjectActionSuccessful = response.IsSuccessStatusCode;
            if (response.IsSuccessStatusCode)
            {
                if (IsProjectOpen)
                {
                    var created = await response.Content.ReadAsAsync<List<ProjectCodeDetailDto>>();
                    OnProjectCodeDetailAdd(VML.Mapper.Map<List<ProjectCodeDetail>>(created));
                }
            }
            else
            {
                Logger.ServerResponseError(response, "LoadSystemCodes");
            }
        }
        #endregion

        #region Codes flyout
        /// <summary>
        /// Sets the current code on the selected doors; the server makes it a project code if it is
        /// not one yet and writes it into those doors.
        /// </summary>
        public async Task<bool> AddCodeDetail()
        {
            var code = CurrentCodeDetail;
            var doors = VML.DoorViewModel.SelectedDoors;
            if (code == null || doors == null || doors.Count == 0)
            {
                return false;
            }

            var request = CreateRequest(SelectedField, code.Name, code.Description);
            request.SelectedDoorIds = doors.Select(d => d.Id).ToList();
            var detail = await PostProjectCode(request, "AddCodeDetail");
            if (detail == null)
            {
                ErrorMessage = Properties.AppStrings.ApplyProjectCodeErrorContent;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a project code of the field from ProjectCodeDescription and the given name.
        /// Returns null when it was not created.
        /// </summary>
        public async Task<ProjectCodeDetail> CreateProjectCode(string name, string field)
        {
            ProjectCodeDetail detail = null;
            if (!string.IsNullOrWhiteSpace(name))
            {
                detail = await PostProjectCode(CreateRequest(field, name.Trim(), ProjectCodeDescription), "CreateProjectCode");
            }

            if (detail == null)
            {
                ErrorMessage = Properties.AppStrings.UpdateError;
            }
            return detail;
        }

        /// <summary>
        /// Sends the Name and Description of CurrentCodeDetail, which must be a project code. On
        /// failure the list is rebuilt from the stored codes, which drops the edit.
        /// </summary>
        public async Task<bool> UpdateProjectCodeDetail()
        {
            var code = CurrentCodeDetail;
            var projectCode = code != null && code.IsProjectCode ? ProjectCodeDetails.FirstOrDefault(p => p.Id == code.Id) : null;
            if (projectCode != null && !string.IsNullOrWhiteSpace(code.Name))
            {
                var dto = VML.Mapper.Map<ProjectCodeDetailDto>(projectCode);
                dto.Name = code.Name;
                dto.Description = code.Description;
                var response = await VML.Client.PutAsJsonAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/projectCodes/" + code.Id, dto);
                if (response.IsSuccessStatusCode)
                {
                    OnProjectCodeDetailUpdate(VML.Mapper.Map<ProjectCodeDetail>(dto));
                    return true;
                }
                Logger.ServerResponseError(response, "UpdateProjectCodeDetail");
            }

            ErrorMessage = Properties.AppStrings.UpdateError;
            RefreshCodeDetails();
            return false;
        }

        /// <summary>
        /// Deletes CurrentCodeDetail; system codes cannot be deleted.
        /// </summary>
        public async Task DeleteProjectCodeDetail()
        {
            var code = CurrentCodeDetail;
            if (code != null && code.IsProjectCode)
            {
                var response = await VML.Client.DeleteAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/projectCodes/" + code.Id);
                if (response.IsSuccessStatusCode)
                {
                    CurrentCodeDetail = null;
                    OnProjectCodeDetailDelete(code.Id);
                    return;
                }
                Logger.ServerResponseError(response, "DeleteProjectCodeDetail");
            }

            ErrorMessage = Properties.AppStrings.UpdateError;
        }

        public bool IsSelectedFieldHasCode()
        {
            return FieldHasCode(VML.DoorViewModel.EditingField);
        }

        /// <summary>
        /// Sets SelectedField to the field being edited in the view the codes flyout was opened
        /// from, checked in the order the flyout applies a code.
        /// </summary>
        public void SetSelectedFiled()
        {
            SelectedField = GetSourceField();
        }

        public void CleanCodeData()
        {
            ProjectCodeDetails = new ObservableProjectCodeDetailCollection();
            CurrentCodeDetail = null;
            SelectedField = null;
            ErrorMessage = string.Empty;
            RefreshCodeDetails();
        }
        #endregion

        #region Project codes from values
        /// <summary>
        /// Makes the value just typed in the current view's field a project code, if that field has
        /// codes.
        /// </summary>
        public async Task CreateProjectCodeFromCurrentField(string value)
        {
            var field = GetSourceField();
            if (FieldHasCode(field))
            {
                await CreateProjectCodeDetail(field, value);
            }
        }

        /// <summary>
        /// Makes the code just applied from the flyout a project code of SelectedField.
        /// </summary>
        public Task CreateProjectCodeDetail()
        {
            return CreateProjectCodeDetail(SelectedField, CurrentCodeDetail?.Name);
        }

        /// <summary>
        /// Creates a project code for the value unless the project has it already or it is being
        /// created.
        /// </summary>
        public async Task CreateProjectCodeDetail(string field, string value)
        {
            if (VML.ProjectViewModel.CurrentProject == null || string.IsNullOrEmpty(field) || string.IsNullOrEmpty(value)
                || ProjectCodeUtil.FindProjectCode(ProjectCodeDetails, field, value) != null)
            {
                return;
            }

            var key = ProjectCodeUtil.Key(field, value);
            lock (_pendingCodes)
            {
                if (!_pendingCodes.Add(key))
                {
                    return;
                }
            }

            try
            {
                await PostProjectCode(CreateRequest(field, value, null), "CreateProjectCodeDetail");
            }
            finally
            {
                lock (_pendingCodes)
                {
                    _pendingCodes.Remove(key);
                }
            }
        }

        public async Task CreateProjectCodeFromDoorPivotView(string content, string field)
        {
            if (FieldHasCode(field))
            {
                await CreateProjectCodeDetail(field, content);
            }
        }

        public async Task CreateProjectCodesForDoorPackageTemplate(DoorPackage package, IEnumerable<DoorTemplateStructure> fields)
        {
            foreach (var field in fields.Where(f => f.HasCode).ToList())
            {
                await CreateProjectCodeDetail(field.FieldName, ObjectUtil.GetPropertyInfo(package, field.FieldName)?.ToString());
            }
        }

        public async Task CreateProjectCodesForHardwarePackageTemplate(HardwarePackage package, IEnumerable<DoorTemplateStructure> fields)
        {
            foreach (var field in fields.Where(f => f.HasCode).ToList())
            {
                await CreateProjectCodeDetail(field.FieldName, ProjectCodeUtil.HardwareValueAt(package, field.FieldName));
            }
        }

        /// <summary>
        /// Deletes, in one request, the project codes that no door, door package or hardware
        /// package of the project uses. A project that is not open is read from the server.
        /// </summary>
        public async Task UnusedProjectcodeRemove()
        {
            if (VML.ProjectViewModel.CurrentProject == null)
            {
                return;
            }

            var open = IsProjectOpen;
            var codes = open ? ProjectCodeDetails.ToList() : await GetProjectList<ProjectCodeDetail, ProjectCodeDetailDto>("projectCodes");
            var doors = open ? (VML.DoorViewModel.Doors ?? Enumerable.Empty<Door>()) : await GetProjectList<Door, DoorDto>("doors");
            var packages = open ? (VML.DoorPackageViewModel.DoorPackageCollection ?? Enumerable.Empty<DoorPackage>()) : await GetProjectList<DoorPackage, DoorPackageDto>("doorPackages");
            var hardwarePackages = open ? (VML.HardwareBundleViewModel.HardwarePackages ?? Enumerable.Empty<HardwarePackage>()) : await GetProjectList<HardwarePackage, HardwarePackageDto>("hardwarePackages");
            if (codes == null || doors == null || packages == null || hardwarePackages == null)
            {
                ProjectActionSuccessful = false;
                return;
            }

            var unused = ProjectCodeUtil.GetUnusedProjectCodes(codes, doors.Cast<object>().Concat(packages), hardwarePackages);
            if (unused.Count == 0)
            {
                return;
            }

            var dtos = VML.Mapper.Map<List<ProjectCodeDetailDto>>(unused);
            var response = await VML.Client.PostAsJsonAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/projectCodes/unused", dtos);
            ProjectActionSuccessful = response.IsSuccessStatusCode;
            if (response.IsSuccessStatusCode)
            {
                OnUnusedProjectCodeDelete(unused);
            }
            else
            {
                Logger.ServerResponseError(response, "UnusedProjectcodeRemove");
            }
        }
        #endregion

        #region Hub handlers
        public void OnProjectCodeDetailAdd(List<ProjectCodeDetail> details)
        {
            ChangeProjectCodes(codes =>
            {
                foreach (var detail in details)
                {
                    if (codes.Contains(p => p.Id == detail.Id))
                    {
                        codes.ReplaceItem(p => p.Id == detail.Id, detail);
                    }
                    else
                    {
                        codes.Add(detail);
                    }
                }
            });
        }

        public void OnProjectCodeDetailUpdate(ProjectCodeDetail detail)
        {
            OnProjectCodeDetailAdd(new List<ProjectCodeDetail> { detail });
        }

        public void OnProjectCodeDetailDelete(string id)
        {
            ChangeProjectCodes(codes => codes.RemoveWhere(p => p.Id == id));
        }

        public void OnUnusedProjectCodeDelete(List<ProjectCodeDetail> details)
        {
            var ids = new HashSet<string>(details.Select(d => d.Id));
            ChangeProjectCodes(codes => codes.RemoveWhere(p => ids.Contains(p.Id)));
        }
        #endregion

        #region Helpers
        private async Task<ProjectCodeDetail> PostProjectCode(ProjectCodeDetailRequestModel request, string methodName)
        {
            var response = await VML.Client.PostAsJsonAsync("projects/" + request.ProjectId + "/projectCodes", request);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, methodName);
                return null;
            }

            var detail = VML.Mapper.Map<ProjectCodeDetail>(await response.Content.ReadAsAsync<ProjectCodeDetailDto>());
            OnProjectCodeDetailAdd(new List<ProjectCodeDetail> { detail });
            return detail;
        }

        /// <summary>
        /// A request for a code of the current project; a system code of the same field and name
        /// gives its system code id, url and, without a description of its own, its description.
        /// </summary>
        private ProjectCodeDetailRequestModel CreateRequest(string field, string name, string description)
        {
            var systemCode = ProjectCodeUtil.FindSystemCode(_systemCodeDetails, field, name);
            var model = new ProjectCodeRequestModel
            {
                ProjectId = VML.ProjectViewModel.CurrentProject.Id,
                FieldName = field,
                Name = name,
                SystemCodeId = systemCode?.SystemCodeId,
                Description = description ?? systemCode?.Description
            };
            var request = VML.Mapper.Map<ProjectCodeDetailRequestModel>(model);
            request.Url = systemCode?.Url;
            return request;
        }

        /// <summary>
        /// Whether CurrentProject is open; on the projects page it is only selected, and its codes,
        /// doors and packages are not loaded.
        /// </summary>
        private static bool IsProjectOpen => VML.NavigationViewModel.CurrentPage != Enums.BreadCrumbEnum.ProjectPage;

        /// <summary>
        /// A list of the current project as the server has it, from projects/{id}/ and the path;
        /// null when the request fails.
        /// </summary>
        private async Task<List<T>> GetProjectList<T, TDto>(string path)
        {
            var dtos = await GetFromServer<List<TDto>>("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/" + path);
            return dtos == null ? null : VML.Mapper.Map<List<T>>(dtos);
        }

        private string GetSourceField()
        {
            if (VML.HardwareBundleViewModel.FromHardwarePackage || VML.HardwareBundleViewModel.FromHardwarePackageAdd)
            {
                return VML.HardwareBundleViewModel.EditingField;
            }
            if (VML.DoorPackageViewModel.FromDoorPackage)
            {
                return VML.DoorPackageViewModel.EditingField;
            }
            if (VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd)
            {
                return VML.DoorPackageAddFlyoutViewModel.EditingField;
            }
            if (VML.DoorPivotFlyoutViewModel.FromDoorPivotView)
            {
                return VML.DoorPivotFlyoutViewModel.EditingField;
            }
            return VML.DoorViewModel.EditingField;
        }

        public bool FieldHasCode(string field)
        {
            var structure = VML.ProjectViewModel.CurrentProject?.ProjectDoorStructure;
            return structure != null && structure.Any(t => t.FieldName == field && t.HasCode);
        }

        /// <summary>
        /// Changes the project codes and rebuilds CodeDetails on the UI thread. Off it, the change
        /// is queued, because the door grid waits on code creation while holding the UI thread.
        /// </summary>
        private void ChangeProjectCodes(Action<ObservableProjectCodeDetailCollection> change)
        {
            MBWorker.RunOnDispatcher(DispatcherPriority.DataBind, () =>
            {
                change(ProjectCodeDetails);
                RebuildCodeDetails();
            });
        }

        private void RefreshCodeDetails()
        {
            MBWorker.RunOnDispatcher(DispatcherPriority.DataBind, RebuildCodeDetails);
        }

        private void RebuildCodeDetails()
        {
            var codes = ProjectCodeUtil.BuildCodeDetails(ProjectCodeDetails, _systemCodeDetails);
            CodeDetails.Clear();
            CodeDetails.AddAll(codes);
        }
        #endregion
    }
}
