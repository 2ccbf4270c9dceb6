using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Reflection;


namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// DrofusViewModel contains logic code to Drofus related things.
    /// </summary>
    public class DrofusViewModel : BaseViewModel
    {
        #region Member Variables
        private string _accessToken;
        private bool _isEnableCreateMapping;
        private ObservableCollection<string> _drofusFields;
        private string _selectedDrofusParameter;
        private ICollection<DoorTemplateStructure> _mitaNorFields;
        private DoorTemplateStructure _selectedMitaNorField;
        private CollectionView _drofusMappingconfigsCollectionView;
        private List<DrofusMappingConfig> _drofusMappingList;
        private bool _isShowTabs;
        private DrofusMappingConfig _changedUniqueKey;
        #endregion

        #region Publics
        public string accessToken
        {
            get => _accessToken;
            set
            {
                if (_accessToken != value)
                {
                    _accessToken = value;
                }
            }
        }

        public bool IsEnableCreateMapping
        {
            get { return _isEnableCreateMapping; }
            set
            {
                _isEnableCreateMapping = value;
                OnPropertyChanged("IsEnableCreateMapping");
            }
        }

        /// <summary>
        /// Updated event for drofusFields Property.
        /// </summary>
        public ObservableCollection<string> drofusFields
        {
            get
            {
                return _drofusFields;
            }
            set
            {
                if (_drofusFields != value)
                {
                    _drofusFields = value;
                    OnPropertyChanged("drofusFields");
                }
            }
        }
        /// <summary>
        /// Updated event for SelectedDrofusParameter Property.
        /// </summary>
        public string SelectedDrofusParameter
        {
            get { return _selectedDrofusParameter; }
            set
            {
                _selectedDrofusParameter = value;
                // Create mapping is enabled only while both a field from the external service and
                // a template field are selected; the setter of SelectedMitaNorField applies the
                // same rule from the other side.
                IsEnableCreateMapping = (value != null) && SelectedMitaNorField != null;
                OnPropertyChanged("SelectedDrofusParameter");
            }
        }

        public ICollection<DoorTemplateStructure> MitanorFields
        {
            get => _mitaNorFields;
            set
            {
                if (_mitaNorFields != value)
                {
                    _mitaNorFields = value;
                    OnPropertyChanged("MitanorFields");
                }
            }
        }

        public DoorTemplateStructure SelectedMitaNorField
        {
            get { return _selectedMitaNorField; }
            set
            {
                _selectedMitaNorField = value;
                IsEnableCreateMapping = (value != null) && SelectedDrofusParameter != null;
                OnPropertyChanged("SelectedMitaNorField");
            }
        }
        public CollectionView DrofusMappingCollectionView
        {
            get
            {
                return _drofusMappingconfigsCollectionView;
            }
            set
            {
                _drofusMappingconfigsCollectionView = value;
                OnPropertyChanged("DrofusMappingCollectionView");
            }
        }

        /// <summary>
        /// Updated event for drofusMappingList Property.
        /// </summary>
        public List<DrofusMappingConfig> drofusMappingList
        {
            get
            {
                return _drofusMappingList;
            }
            set
            {
                _drofusMappingList = value;
                OnPropertyChanged("drofusMappingList");
            }
        }

        /// <summary>
        /// Filled by GetDrofusDoors once its request finishes, and stays null if the request fails.
        /// Both the uniqueness check and the sync read this list.
        /// </summary>
        private IEnumerable<DrofusDoor> drofusDoorList { get; set; }

        private List<Door> doorListToSync { get; set; }

        public bool IsShowTabs
        {
            get { return _isShowTabs; }
            set
            {
                _isShowTabs = value;
                OnPropertyChanged("IsShowTabs");
            }
        }

        /// <summary>
        /// Updated event for ChangedUniqueKey Property.
        /// </summary>
        public DrofusMappingConfig ChangedUniqueKey
        {
            get { return _changedUniqueKey; }
            set
            {
                _changedUniqueKey = value;
                OnPropertyChanged("ChangedUniqueKey");
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The constructor of DrofusViewModel inherits from the base view model. 
        /// </summary>
        public DrofusViewModel()
        {
        }
        #endregion

        /// <summary>
        /// Initializes the Drofus tools window environment before sync procedure.
        /// Set default selections(Selected mapping paramters from both lists are set to null).
        /// Sets the window title to the Drofus sync title.
        /// </summary>
        public async void InitDrofusToolsWindowEnv()
        {
            SelectedMitaNorField = null;
            SelectedDrofusParameter = null;
            VML.DrofusChildWindow.Title = AppStrings.DrofusSyncWindowTitle;
            IsShowTabs = false;
        }

        /// <summary>
        /// Gets the mappings fields available for both Mitanor and Drofus data.
        /// Gets the existing Drofus field mappings for Mitanor door parameters for selected project
        /// </summary>
        /// <returns></returns>
        public async Task GetMappingFieldsAndExisitingMappings()
        {
            // The door list is awaited first, so the uniqueness check and the sync see it, and a
            // failed request reaches the caller.
            await GetDrofusDoors();
            DrofusViewModel drofusViewModel = VML.DrofusViewModel;
            // These names are used as property names on DrofusDoor through reflection in
            // IsDrofusUniqueField, so each entry must match a property of DrofusDoor exactly.
            drofusViewModel.drofusFields = new ObservableCollection<string>()
            {
                "DoorId", "RoomFunctionNumber", "ArticleId",
                "ArticleName", "Room_Architect_No", "OccurenceData1",
                "OccurenceData2" ,"OccurenceData3",
            };
            MitanorFields = await GetMicrobuldFieldsToMap();
            drofusMappingList = await GetExisitingDrofusMappingsForProject();
            // When loading the mappings fails, the collection view keeps whatever it showed
            // before. CreateDrofusMapping then starts from that view, or from an empty list if no
            // view was ever set.
            if (drofusMappingList != null)
            {
                ObservableCollection<DrofusMappingConfig> drofusMappingConfigs = new ObservableCollection<DrofusMappingConfig>(drofusMappingList);
                // A new ObservableCollection and default view are built instead of changing the
                // list in place. The grid is bound to DrofusMappingCollectionView, so only
                // replacing it raises a change notification.
                DrofusMappingCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(drofusMappingConfigs);
            }
            IsShowTabs = true;
        }

        /// <summary>
        /// Gets the drofus doors list from Drofus api based on drofus user provided access token client 
        /// and handles the response
        /// </summary>
        /// <returns></returns>
        private async Task GetDrofusDoors()
        {
            DrofusTokenObject drofusTokenObject = new DrofusTokenObject()
            {
                drofusToken = accessToken
            };
            HttpResponseMessage drofusDoorsResponse = await VML.Client.PostAsJsonAsync("drofus/doors", drofusTokenObject);
            if (drofusDoorsResponse.IsSuccessStatusCode)
            {
                // A failed response is not logged here and leaves the previous door list
                // untouched.
                drofusDoorList = await drofusDoorsResponse.Content.ReadAsAsync<IEnumerable<DrofusDoor>>();
            }

        }

        /// <summary>
        /// Gets the existing mappings for selected project if any exisit. 
        /// Sends get req to server.
        /// returns response converted to drofus mapping configs.
        /// </summary>
        /// <returns>Returns Drofus mapping configs for selected project</returns>
        private async Task<List<DrofusMappingConfig>> GetExisitingDrofusMappingsForProject()
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage existingMappings = await VML.Client.GetAsync("drofus/project/" + projectId + "/exisitingmappings");
            if (existingMappings.IsSuccessStatusCode)
            {
                return await existingMappings.Content.ReadAsAsync<List<DrofusMappingConfig>>();
            }
            Logger.ServerResponseError(existingMappings, "GetExisitingDrofusMappingsForProject");
            return null;
        }

        /// <summary>
        /// Gets the fields (internal and external) to perform mapping for selected project.
        /// Get the mitanor template definition door fields to map against drofus fields.
        /// Sends get req.
        /// </summary>
        /// <returns>Mitanor fields from template definition</returns>
        private async Task<ICollection<DoorTemplateStructure>> GetMicrobuldFieldsToMap()
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage mitanorFields = await VML.Client.GetAsync("projects/" + projectId + "/doortemplate/revit");
            if (mitanorFields.IsSuccessStatusCode)
            {
                return await mitanorFields.Content.ReadAsAsync<ICollection<DoorTemplateStructure>>();
            }
            Logger.ServerResponseError(mitanorFields, "GetMicrobuldFieldsToMap");
            return null;
        }

        /// <summary>
        /// Creates Drofus mapping for selected pair of drofus field and mitanor field.
        /// Validates request if already existing mapping is found for the given fields.
        /// If Valid, dispatches create req and registers the response to Observable collection to UI or shows 
        /// alers based on response.
        /// </summary>
        public async Task CreateDrofusMapping()
        {
            if (DrofusMappingCollectionView != null)
            {
                // The collection view is the source of truth for mappings currently shown.
                drofusMappingList = DrofusMappingCollectionView.Cast<DrofusMappingConfig>().ToList();
            }
            else
            {
                drofusMappingList = new List<DrofusMappingConfig>();
            }
            string drofusField = SelectedDrofusParameter;
            // This throws if no template field is selected. The caller must only invoke this while
            // IsEnableCreateMapping is true.
            string mitanorField = SelectedMitaNorField.FieldName;
            DrofusMappingConfig existingMappingWithDrofusField = drofusMappingList?.FirstOrDefault((DrofusMappingConfig x) => x.DrofusField == drofusField);
            DrofusMappingConfig existingMappingWithMitanorField = drofusMappingList?.FirstOrDefault((DrofusMappingConfig x) => x.MitaNorFieldName == mitanorField);
            // One field from the external service maps to at most one template field, and the
            // reverse holds too. Either duplicate blocks creation, and the message says which side
            // clashed.
            if (existingMappingWithDrofusField == null && existingMappingWithMitanorField == null)
            {
                string projectId = VML.ProjectViewModel.CurrentProject.Id;
                DrofusMappingConfig drofusMappingConfig = new DrofusMappingConfig()
                {
                    MitaNorFieldName = mitanorField,
                    MitaNorHeader = SelectedMitaNorField.Header,
                    DrofusField = drofusField,
                    ProjectId = projectId
                };
                DrofusMappingConfig drofusMappingConfigResponse = await SendDrofusMappingCreateReq(projectId, drofusMappingConfig);
                if (drofusMappingConfigResponse != null)
                {
                    // The object returned by the server, including its Id, is stored instead of
                    // the local request object, so that RemoveMapping can delete it by Id later.
                    drofusMappingList.Add(drofusMappingConfigResponse);
                    ObservableCollection<DrofusMappingConfig> drofusMappingConfigs = new ObservableCollection<DrofusMappingConfig>(drofusMappingList);
                    DrofusMappingCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(drofusMappingConfigs);
                    // Clearing both selections also sets IsEnableCreateMapping to false, which
                    // prevents creating the same mapping twice in a row.
                    SelectedDrofusParameter = null;
                    SelectedMitaNorField = null;
                }
            }
            else if (existingMappingWithDrofusField != null && existingMappingWithMitanorField != null)
            {
                MessageBox.Show(AppStrings.MappingAlreadyExists, AppStrings.Error, MessageBoxButton.OK);
                return;
            }
            else if(existingMappingWithDrofusField != null)
            {
                MessageBox.Show(AppStrings.AlreadyExistingDrofusField, AppStrings.Error, MessageBoxButton.OK);
                return;
            }
            else
            {
                MessageBox.Show(AppStrings.AlreadyExistingMitanorField, AppStrings.Error, MessageBoxButton.OK);
                return;
            }
        }

        /// <summary>
        /// Sends create request for Drofus mapping configs to server for given pair of mitanor and drofus mapping fields on selected project.
        /// returns response.
        /// </summary>
        /// <param name="drofusProjectId">Drofus project id</param>
        /// <param name="mapping">Mapping pair to create</param>
        /// <returns> Created mapping pair, if success crateed else null </returns>
        private async Task<DrofusMappingConfig> SendDrofusMappingCreateReq(string drofusProjectId, DrofusMappingConfig mapping)
        {
            HttpResponseMessage drofusMappingCreateResponse = await VML.Client.PostAsJsonAsync("drofus/project/" + drofusProjectId + "/mappingconfigs", mapping);
            if (drofusMappingCreateResponse.IsSuccessStatusCode)
            {
                return await drofusMappingCreateResponse.Content.ReadAsAsync<DrofusMappingConfig>();
            }
            Logger.ServerResponseError(drofusMappingCreateResponse, "SendDrofusMappingCreateReq");
            return null;
        }

        /// <summary>
        /// Drops the Drofus mapping for the selected mapping pair.
        /// Sends Delete request to server.
        /// gets the response and remvoes the mapping pair from Observable collection to update IU if success.
        /// </summary>
        /// <param name="mapping">Mapping pair to delete</param>
        /// <returns> Returns if the remove request is success</returns>
        public async Task<bool> RemoveMapping(DrofusMappingConfig mapping)
        {
            string mappingId = mapping.Id;
            HttpResponseMessage response = await VML.Client.DeleteAsync("drofus/project/mapping/" + mappingId);
            if (response.IsSuccessStatusCode)
            {
                List<DrofusMappingConfig> drofusMappingConfigs = DrofusMappingCollectionView.Cast<DrofusMappingConfig>().ToList();
                // Remove works by reference, so this only takes effect when the mapping is the
                // same instance that the view holds.
                drofusMappingConfigs.Remove(mapping);
                drofusMappingList = drofusMappingConfigs;
                ObservableCollection<DrofusMappingConfig> collection = new ObservableCollection<DrofusMappingConfig>(drofusMappingConfigs);
                this.DrofusMappingCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(collection);
                // The value returned is the server's boolean, which can be false even when the
                // status code is successful; the view has already been updated by then.
                return await response.Content.ReadAsAsync<bool>();
            }
            return false;
        }

        /// <summary>
        /// Checks if selected mapping or drofus field is containing unique values as input.
        /// Sets the mapping as the unique key if so, otherwise informs the user.
        /// </summary>
        /// <param name="mappingconfig">mapping pair whose value to be set as unique</param>
        public async Task CheckSetMappingAsUnique(DrofusMappingConfig mappingconfig)
        {
            string drofusFieldNeedUnique = mappingconfig.DrofusField;
            if (await IsDrofusUniqueField(drofusFieldNeedUnique))
            {
                await SetMappingAsUnique(mappingconfig);
            }
            else
            {
                MessageBox.Show("This drofus field is not unique");
            }
        }

        /// <summary>
        /// Checks If selected drofus field contains unique values
        /// </summary>
        /// <param name="drofusUniqueField">drofus field to check</param>
        /// <returns>Returns true if unique else returns false</returns>
        public async Task<bool> IsDrofusUniqueField(string drofusUniqueField)
        {
            if (drofusDoorList != null)
            {
                List<string> drofusFieldSet = new List<string>();
                foreach (DrofusDoor i in drofusDoorList)
                {
                    // Reflection reads the property named by the mapping. GetProperty returns null
                    // for a name that DrofusDoor lacks, and the GetValue call then throws. Null
                    // values are skipped and do not count as duplicates. For example, door values
                    // "A", null, "B", "A" give false at the second "A".
                    string dryObjectVal = i.GetType().GetProperty(drofusUniqueField).GetValue(i, null)?.ToString();
                    if (dryObjectVal != null)
                    {
                        if (drofusFieldSet.Contains(dryObjectVal))
                        {
                            // A single repeated value is enough to reject the field, so the scan
                            // stops there.
                            return false;
                        }
                        drofusFieldSet.Add(dryObjectVal);
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the mapping config field as unique strategy.
        /// </summary>
        /// <param name="mappingconfig">Drofus mapping to be set as unique</param>
        private async Task SetMappingAsUnique(DrofusMappingConfig mappingconfig)
        {
            List<DrofusMappingConfig> drofusMappingConfigs = new List<DrofusMappingConfig>();
            // At most one mapping holds the unique key. The old key is cleared and sent in the
            // same update request as the new one, so the server never stores two keys.
            DrofusMappingConfig old_unique_key = drofusMappingList.Find((DrofusMappingConfig x) => x.IsDrofusFieldUniqueKey);
            if (old_unique_key != null)
            {
                old_unique_key.IsDrofusFieldUniqueKey = false;
                drofusMappingConfigs.Add(old_unique_key);
            }
            mappingconfig.IsDrofusFieldUniqueKey = true;
            drofusMappingConfigs.Add(mappingconfig);
            await UpdateMappings(drofusMappingConfigs);
        }

        /// <summary>
        /// Sends update request to server for a update mapping pair. 
        /// Update the user interface if the response is success. 
        /// </summary>
        /// <param name="mappingList">Mapping configs to update</param>
        /// <returns>Returns bool whether update success or not</returns>
        public async Task<bool> UpdateMappings(List<DrofusMappingConfig> mappingList)
        {
            // Only the changed mappings are sent. The view is then rebuilt from drofusMappingList,
            // whose items were flagged in place by SetMappingAsUnique.
            HttpResponseMessage response = await VML.Client.PutAsJsonAsync("drofus/project/mapping", mappingList);
            if (response.IsSuccessStatusCode)
            {
                ObservableCollection<DrofusMappingConfig> collection = new ObservableCollection<DrofusMappingConfig>(drofusMappingList);
                DrofusMappingCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(collection);
                return await response.Content.ReadAsAsync<bool>();
            }
            return false;
        }

        /// <summary>
        /// Initializes the Mitanor door import. Sends the Drofus doors to the server to sync them into the selected project.
        /// Update Mitanor UI with added doors and updates project view and door view.
        /// Shows success window if doors were imported, or informs that the project is up to date.
        /// </summary>
        public async Task SyncDrofusDataToMbeProject()
        {
            string projectId = VML.ProjectViewModel.CurrentProject.Id;
            // The whole door list from the external service is posted as it is. The server applies
            // the mappings and returns the door list of the project.
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("drofus/sync/" + projectId, drofusDoorList);
            if (response.IsSuccessStatusCode)
            {
                DrofusSyncedData responseContent = await response.Content.ReadAsAsync<DrofusSyncedData>();
                // A null body on a successful response means nothing changed, and the user is told
                // the project is already up to date.
                if (responseContent != null)
                {
                    ObservableDoorCollection newDoors = new ObservableDoorCollection();
                    foreach (Door i in responseContent.UpdatedDoorList)
                    {
                        newDoors.Add(i);
                    }
                    // Replacing Doors drops the handlers attached to the old collection, so the
                    // three handlers are attached again to the new one.
                    VML.DoorViewModel.Doors = newDoors;
                    VML.DoorViewModel.Doors.PropertyUpdatedEventHandler += new UpdateEventHandler(VML.DoorViewModel.OnDoorUpdate);
                    VML.DoorViewModel.Doors.HardwareContentChanged += new ContentChangedEventHandler(VML.DoorViewModel.BeforeHardwareContentChanged);
                    VML.DoorViewModel.Doors.AfterHardwareContentChanged += new ContentChangedEventHandler(VML.DoorViewModel.AfterHardwareContentChanged);
                    VML.DoorViewModel.DoorsView = (CollectionView)CollectionViewSource.GetDefaultView(VML.DoorViewModel.Doors);
                    // Looks up CurrentProject again from the projects list so the selection points
                    // at the instance in that list. It becomes null if the Id is not found.
                    Project p = VML.ProjectViewModel.projects.Where((Project x) => x.Id.Equals(VML.ProjectViewModel.CurrentProject.Id)).FirstOrDefault();
                    VML.ProjectViewModel.CurrentProject = p;
                    VML.ProjectViewModel.ProjectsView = (CollectionView)CollectionViewSource.GetDefaultView(VML.ProjectViewModel.projects);
                    VML.ProjectViewModel.ProjectsView.Refresh();
                    MessageBox.Show(AppStrings.sucessfullyImportMessage, "Success", MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(AppStrings.SyncUpToDate, "Success", MessageBoxButton.OK);
                }
            }
        }
    }
}
