#pragma warning disable 1570,1591
namespace SydeBex.Wpf.ViewModel
{
    using GalroVik.API.Dto.Door;
    using SydeBex.Wpf.Extension;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Utils;
    using SydeBex.Wpf.Validators;
    using SydeBex.Wpf.View;
    using SydeBex.Wpf.View.DialogForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// The hardware packages (bundles) of the current project, reached as
    /// VML.HardwareBundleViewModel. Like door packages, a package lends its values to the doors whose
    /// HB holds its name, and changes of a package are written into those doors too.
    /// </summary>
    public class HardwarePackageViewModel : BaseViewModel
    {
        private ObservableHardwarePackageCollection _hardwarePackages;
        private CollectionView _hardwareCollectionView;
        private HardwarePackage _currentHardwarePackage;
        private ObservableHardwarePackageDetailsCollection _hardwarePackageDetails;
        private HardwarePackageDetails _currentHardwarePackageDetails;
        private DoorTemplateStructure _selectedDoorTemplateStructure;
        private string _selectedDoorTemplateStructureFieldName;
        private string _editingField;
        private string _errorText;
        private bool _fromHardwarePackage;
        private bool _fromHardwarePackageAdd;

        public HardwarePackageViewModel() : base()
        {
            HardwarePackageDetails = new ObservableHardwarePackageDetailsCollection();
        }

        #region Properties
        /// <summary>
        /// Null until the packages of a project are loaded.
        /// </summary>
        public ObservableHardwarePackageCollection HardwarePackages
        {
            get => _hardwarePackages;
            set
            {
                if (_hardwarePackages != value)
                {
                    _hardwarePackages = value;
                    OnPropertyChanged("HardwarePackages");
                }
            }
        }

        /// <summary>
        /// HardwarePackages sorted by name, for the packages list.
        /// </summary>
        public CollectionView HardwareCollectionView
        {
            get => _hardwareCollectionView;
            set
            {
                if (_hardwareCollectionView != value)
                {
                    _hardwareCollectionView = value;
                    OnPropertyChanged("HardwareCollectionView");
                }
            }
        }

        public HardwarePackage CurrentHardwarePackage
        {
            get => _currentHardwarePackage;
            set
            {
                if (_currentHardwarePackage != value)
                {
                    _currentHardwarePackage = value;
                    OnPropertyChanged("CurrentHardwarePackage");
                }
            }
        }

        /// <summary>
        /// The details of CurrentHardwarePackage, for the details grid.
        /// </summary>
        public ObservableHardwarePackageDetailsCollection HardwarePackageDetails
        {
            get => _hardwarePackageDetails;
            set
            {
                if (_hardwarePackageDetails != value)
                {
                    _hardwarePackageDetails = value;
                    OnPropertyChanged("HardwarePackageDetails");
                }
            }
        }

        /// <summary>
        /// The detail selected in the details grid, or the new detail of the add flyout.
        /// </summary>
        public HardwarePackageDetails CurrentHardwarePackageDetails
        {
            get => _currentHardwarePackageDetails;
            set
            {
                if (_currentHardwarePackageDetails != value)
                {
                    _currentHardwarePackageDetails = value;
                    OnPropertyChanged("CurrentHardwarePackageDetails");
                }
            }
        }

        public List<HardwarePackage> SelectedHardwarePackages { get; set; }

        /// <summary>
        /// The fields of the project's door template that belong to hardware packages.
        /// </summary>
        public List<DoorTemplateStructure> HardwarePackageFields =>
            VML.ProjectViewModel.CurrentProject?.ProjectDoorStructure.Where(s => s.IsHardwarePackage).ToList() ?? new List<DoorTemplateStructure>();

        /// <summary>
        /// The Hardware property ("Content" or "Surf") of the add flyout's text box in focus.
        /// </summary>
        public string CurrentHardwareTextField { get; set; }

        /// <summary>
        /// The field edited in the details grid, as "{detail field}.{Hardware property}".
        /// </summary>
        public string EditingField
        {
            get => _editingField;
            set
            {
                if (_editingField != value)
                {
                    _editingField = value;
                    OnPropertyChanged("EditingField");
                }
            }
        }

        /// <summary>
        /// The field chosen in the add flyout, and its name without the part after the dot.
        /// </summary>
        public DoorTemplateStructure SelectedDoorTemplateStructure
        {
            get => _selectedDoorTemplateStructure;
            set { _selectedDoorTemplateStructure = value; OnPropertyChanged("SelectedDoorTemplateStructure"); }
        }

        public string SelectedDoorTemplateStructureFieldName
        {
            get => _selectedDoorTemplateStructureFieldName;
            set { _selectedDoorTemplateStructureFieldName = value; OnPropertyChanged("SelectedDoorTemplateStructureFieldName"); }
        }

        public string ErrorText { get => _errorText; set { _errorText = value; OnPropertyChanged("ErrorText"); } }

        /// <summary>
        /// The codes flyout was opened from the details grid (FromHardwarePackage) or from the add
        /// flyout (FromHardwarePackageAdd).
        /// </summary>
        public bool FromHardwarePackage
        {
            get => _fromHardwarePackage;
            set
            {
                if (_fromHardwarePackage != value)
                {
                    _fromHardwarePackage = value;
                    OnPropertyChanged("FromHardwarePackage");
                }
            }
        }

        public bool FromHardwarePackageAdd
        {
            get => _fromHardwarePackageAdd;
            set
            {
                if (_fromHardwarePackageAdd != value)
                {
                    _fromHardwarePackageAdd = value;
                    OnPropertyChanged("FromHardwarePackageAdd");
                }
            }
        }
        #endregion

        #region Packages
        public async Task<bool> GetHardwarePackagesByProjectId()
        {
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/hardwarePackages");
                if (response.IsSuccessStatusCode)
                {
                    var dtos = await response.Content.ReadAsAsync<List<HardwarePackageDto>>();
                    var packages = VML.Mapper.Map<ObservableHardwarePackageCollection>(dtos);
                    HardwarePackages = packages;
                    // The view belongs to the thread that makes it; the project flyout loads the
                    // packages off the UI thread while that thread waits.
                    MBWorker.RunOnDispatcher(DispatcherPriority.DataBind, () =>
                    {
                        var view = (CollectionView)CollectionViewSource.GetDefaultView(packages);
                        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        HardwareCollectionView = view;
                    });
                    return true;
                }

                Logger.ServerResponseError(response, "GetHardwarePackagesByProjectId");
            }

            return false;
        }

        /// <summary>
        /// Adds a package to the current project. It is shown at once; the server's copy, with its
        /// id, replaces it when the hub reports the add.
        /// </summary>
        public async Task<bool> AddHardwarePackageByProjectId(HardwarePackage package)
        {
            if (VML.ProjectViewModel.CurrentProject == null)
            {
                return false;
            }

            package.ProjectId = package.ProjectId ?? VML.ProjectViewModel.CurrentProject.Id;
            if (!IsValidPackage(package))
            {
                return false;
            }

            VML.DoorViewModel.SaveUpdates = false;
            UpdateDoors(package);
            var dto = VML.Mapper.Map<HardwarePackageDto>(package);
            var response = await VML.Client.PostAsJsonAsync("projects/" + package.ProjectId + "/hardwarePackages", dto);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, "AddHardwarePackageByProjectId");
                return false;
            }

            if (HardwarePackages != null && !HardwarePackages.Contains(p => p.Name == package.Name))
            {
                HardwarePackages.Add(package);
            }
            return true;
        }

        /// <summary>
        /// Checks CurrentHardwarePackage, writes it into the doors that use it and sends it.
        /// </summary>
        public async Task<bool> UpdateHardwareBundle()
        {
            var package = CurrentHardwarePackage;
            if (package == null || !IsValidPackage(package))
            {
                return false;
            }

            VML.DoorViewModel.SaveUpdates = false;
            UpdateDoors(package);
            var dto = VML.Mapper.Map<HardwarePackageDto>(package);
            var response = await VML.Client.PutAsJsonAsync("projects/" + package.ProjectId + "/hardwarePackages", dto);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, "UpdateHardwareBundle");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the local package with the server's copy, to undo a rejected change.
        /// </summary>
        public async Task RestoreHardwareBundle(string id, string projectId)
        {
            var response = await VML.Client.GetAsync("projects/" + projectId + "/hardwarePackages/" + id);
            if (response.IsSuccessStatusCode)
            {
                var dto = await response.Content.ReadAsAsync<HardwarePackageDto>();
                OnHardwareBundleChange(VML.Mapper.Map<HardwarePackage>(dto));
            }
            else
            {
                Logger.ServerResponseError(response, "RestoreHardwareBundle");
            }
        }

        public async Task UpdateHardwarePackageName(string newName)
        {
            ErrorText = string.Empty;
            var package = CurrentHardwarePackage;
            if (package == null)
            {
                return;
            }

            if (HardwarePackages.Contains(p => p.Name == newName))
            {
                ErrorText = Properties.AppStrings.PackageNameExistsErrorMessage;
                return;
            }

            package.Name = newName;
            if (!await UpdateHardwareBundle())
            {
                await RestoreHardwareBundle(package.Id, package.ProjectId);
            }
        }

        /// <summary>
        /// Deletes the current package unless a door uses it.
        /// </summary>
        public async Task RemoveSelectedHardwareBundle()
        {
            ErrorText = string.Empty;
            var package = CurrentHardwarePackage;
            if (package == null || VML.ProjectViewModel.CurrentProject == null)
            {
                return;
            }

            if (CurrentPackageHasDoors())
            {
                ErrorText = Properties.AppStrings.DeletePackageAttachedErrorMessage;
                return;
            }

            var response = await VML.Client.DeleteAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/hardwarePackages/" + package.Id);
            if (response.IsSuccessStatusCode)
            {
                OnHardwareBundleDelete(package.Id);
            }
            else
            {
                Logger.ServerResponseError(response, "RemoveSelectedHardwareBundle");
            }
        }

        public bool CurrentPackageHasDoors()
        {
            var name = CurrentHardwarePackage?.Name;
            return VML.DoorViewModel.Doors != null && VML.DoorViewModel.Doors.Contains(d => !string.IsNullOrEmpty(d.HB) && d.HB.Equals(name));
        }

        /// <summary>
        /// Asks for a name and makes a package of the current door's hardware, then gives the door
        /// that package.
        /// </summary>
        public async Task<bool> CreateHardwareFromSelected(MBWindow parentWindow)
        {
            ErrorText = string.Empty;
            var door = VML.DoorViewModel.CurrentDoor;
            if (VML.ProjectViewModel.CurrentProject == null || door == null)
            {
                return false;
            }

            var dialog = new TextInputDialog(Properties.AppStrings.EnterNewPackageName, Properties.AppStrings.NewHardwarePackageName);
            if (dialog.ShowDialog(parentWindow) != true || string.IsNullOrWhiteSpace(dialog.InputText))
            {
                return false;
            }

            var package = new HardwarePackage { ProjectId = VML.ProjectViewModel.CurrentProject.Id, Name = dialog.InputText.Trim() };
            HardwarePackageUtil.UpdateHardwarePackageFromDoor(door, package, HardwarePackageFields);
            if (!await AddHardwarePackageByProjectId(package))
            {
                if (!string.IsNullOrEmpty(ErrorText))
                {
                    MessageBox.Show(ErrorText, Properties.AppStrings.Hardware_Bundles_Flyout_Header, MessageBoxButton.OK);
                }
                return false;
            }

            CurrentHardwarePackage = HardwarePackages?.FirstOrDefault(p => p.Name == package.Name) ?? package;
            return await ApplyCurrentPackageToSelectedDoor();
        }

        /// <summary>
        /// Gives every selected door the current package: its HB and the package values, sent in
        /// batches of 200 doors.
        /// </summary>
        public async Task<bool> ApplyCurrentPackageToSelectedDoor()
        {
            var package = CurrentHardwarePackage;
            var doors = VML.DoorViewModel.SelectedDoors;
            if (VML.ProjectViewModel.CurrentProject == null || package == null)
            {
                return false;
            }
            if (doors == null || doors.Count == 0)
            {
                MessageBox.Show(Properties.AppStrings.ApplyHardwarePackageErrorContent, Properties.AppStrings.ApplyHardwarePackageErrorHeader, MessageBoxButton.OK);
                return false;
            }

            var fields = HardwarePackageFields;
            VML.DoorViewModel.SaveUpdates = false;
            var doorUpdateList = new List<DoorUpdateDto>();
            foreach (var door in doors)
            {
                door.HB = package.Name;
                var values = new List<DoorValueDto>
                {
                    new DoorValueDto(typeof(string)) { FieldName = "HB", Value = package.Name }
                };
                HardwarePackageUtil.UpdateDoorFromHardwarePackage(door, package, fields);
                values.AddRange(VML.DoorViewModel.GetValuesInRange(door, fields));
                doorUpdateList.Add(new DoorUpdateDto { DoorId = door.Id, Changes = values });
            }

            var applied = true;
            for (int offset = 0; offset < doorUpdateList.Count; offset += 200)
            {
                applied &= await VML.DoorViewModel.BatchUpdateDoorValues(doorUpdateList.Skip(offset).Take(200));
            }

            VML.DoorViewModel.SaveUpdates = true;
            return applied;
        }

        public async Task<long> GetDoorsWithField(string fieldName)
        {
            var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/hardwarePackages/fields/" + fieldName + "/doorcount");
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsAsync<long>();
            }
            return -1;
        }

        /// <summary>
        /// The number of packages with a detail of the field; details are named by the part before
        /// the dot. -1 when the request fails.
        /// </summary>
        public async Task<long> GetHardwarePackageCountWithField(string fieldName)
        {
            var field = fieldName.Split('.')[0];
            var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/hardwarePackages/fields/" + field + "/count");
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsAsync<long>();
            }
            return -1;
        }

        /// <summary>
        /// The number of loaded doors per package name.
        /// </summary>
        public Dictionary<string, int> GetDoorCountPerHardwarePackagesByProjectId()
        {
            var counts = new Dictionary<string, int>();
            foreach (var package in HardwarePackages ?? new ObservableHardwarePackageCollection())
            {
                counts[package.Name] = VML.DoorViewModel.Doors?.Count(d => package.Name.Equals(d.HB)) ?? 0;
            }
            return counts;
        }

        public void CleanHardwarePackageData()
        {
            HardwarePackageDetails?.Clear();
            HardwarePackages = null;
            HardwareCollectionView = null;
            SelectedHardwarePackages = null;
            CurrentHardwarePackageDetails = null;
            CurrentHardwarePackage = null;
        }
        #endregion

        #region Package details
        /// <summary>
        /// Fills HardwarePackageDetails from CurrentHardwarePackage and selects its first detail.
        /// A door edit reaches here off the UI thread, so the refill is then queued to it.
        /// </summary>
        public void GetHardwarePackageDetails()
        {
            MBWorker.RunOnDispatcher(DispatcherPriority.DataBind, () =>
            {
                HardwarePackageDetails.Clear();
                if (CurrentHardwarePackage != null)
                {
                    HardwarePackageDetails.AddAll(CurrentHardwarePackage.HardwarePackageDetails);
                }
                CurrentHardwarePackageDetails = HardwarePackageDetails.FirstOrDefault();
            });
        }

        /// <summary>
        /// Starts a new detail for the add flyout.
        /// </summary>
        public void SetNewHardwareBundleDetails()
        {
            SelectedDoorTemplateStructureFieldName = null;
            CurrentHardwarePackageDetails = new HardwarePackageDetails();
        }

        /// <summary>
        /// Names the new detail after the chosen field, without the part after the dot.
        /// </summary>
        public void SetHardwareName(DoorTemplateStructure structure)
        {
            if (structure != null && CurrentHardwarePackageDetails != null)
            {
                CurrentHardwarePackageDetails.FieldName = structure.FieldName.Split('.')[0];
            }
        }

        /// <summary>
        /// Puts the new detail into the current package, in place of a detail of the same field,
        /// and saves the package; on failure the detail is taken out again.
        /// </summary>
        public async Task<bool> AddHardwareBundleDetails()
        {
            var package = CurrentHardwarePackage;
            var detail = CurrentHardwarePackageDetails;
            if (package == null || detail == null || string.IsNullOrEmpty(detail.FieldName))
            {
                return false;
            }

            var replaced = package.HardwarePackageDetails.FirstOrDefault(d => d.FieldName == detail.FieldName);
            if (replaced != null)
            {
                package.HardwarePackageDetails.Remove(replaced);
            }
            package.HardwarePackageDetails.Add(detail);

            if (await SaveHardwareBundleDetails())
            {
                return true;
            }

            if (package.HardwarePackageDetails.Remove(detail) && replaced != null)
            {
                package.HardwarePackageDetails.Add(replaced);
            }
            GetHardwarePackageDetails();
            return false;
        }

        /// <summary>
        /// Drops empty details and sends the current package; a rejected package is restored from
        /// the server.
        /// </summary>
        public async Task<bool> SaveHardwareBundleDetails()
        {
            var package = CurrentHardwarePackage;
            if (package == null)
            {
                return false;
            }

            RemoveEmptyFieldsFromPackage();
            var saved = await UpdateHardwareBundle();
            if (!saved && package.Id != null)
            {
                await RestoreHardwareBundle(package.Id, package.ProjectId);
            }
            GetHardwarePackageDetails();
            return saved;
        }

        /// <summary>
        /// Takes the selected detail out of the current package and saves the package.
        /// </summary>
        public async Task DeleteHardwareBundleDetails()
        {
            var detail = CurrentHardwarePackageDetails;
            if (CurrentHardwarePackage == null || detail == null)
            {
                return;
            }

            CurrentHardwarePackage.HardwarePackageDetails.Remove(detail);
            await SaveHardwareBundleDetails();
        }

        /// <summary>
        /// Removes the details of the current package that hold no content, surface or quantity.
        /// </summary>
        public void RemoveEmptyFieldsFromPackage()
        {
            CurrentHardwarePackage?.HardwarePackageDetails.RemoveAll(d => d.Hardware == null
                || (string.IsNullOrEmpty(d.Hardware.Content) && string.IsNullOrEmpty(d.Hardware.Surf) && d.Hardware.Qty == null));
        }
        #endregion

        #region Project codes
        public bool IsSelectedFieldHasCode()
        {
            return VML.ProjectCodeViewModel.FieldHasCode(EditingField);
        }

        /// <summary>
        /// Whether the add flyout's field, with the property of the text box in focus, has codes.
        /// </summary>
        public bool IsValueAddingFieldHasCode()
        {
            return VML.ProjectCodeViewModel.FieldHasCode(SelectedDoorTemplateStructureFieldName + "." + CurrentHardwareTextField);
        }

        /// <summary>
        /// Marks the details grid as the source of the next code, and clears the other views' marks.
        /// </summary>
        public void SetCurrentHeader()
        {
            SetCodeSource(true, false);
        }

        /// <summary>
        /// Marks the add flyout as the source of the next code, for its field and text box.
        /// </summary>
        public void SetCurrentHeaderHardwarePackagAdd()
        {
            EditingField = SelectedDoorTemplateStructureFieldName + "." + CurrentHardwareTextField;
            SetCodeSource(false, true);
        }

        private void SetCodeSource(bool fromHardwarePackage, bool fromHardwarePackageAdd)
        {
            FromHardwarePackage = fromHardwarePackage;
            FromHardwarePackageAdd = fromHardwarePackageAdd;
            VML.DoorViewModel.FromDoor = false;
            VML.DoorPackageViewModel.FromDoorPackage = false;
            VML.DoorPivotFlyoutViewModel.FromDoorPivotView = false;
            VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
            VML.ProjectCodeViewModel.SelectedField = EditingField;
        }
        #endregion

        #region Hub handlers
        /// <summary>
        /// An added package replaces a local one of the same name, such as the one shown by
        /// AddHardwarePackageByProjectId before the server gave it an id.
        /// </summary>
        public void OnHardwareBundleAdd(HardwarePackage package)
        {
            if (HardwarePackages == null)
            {
                return;
            }

            var existing = HardwarePackages.FirstOrDefault(p => p.Name == package.Name);
            if (existing != null)
            {
                HardwarePackages.Remove(existing);
            }
            HardwarePackages.Add(package);

            if (existing != null && existing == CurrentHardwarePackage)
            {
                CurrentHardwarePackage = package;
                GetHardwarePackageDetails();
            }
        }

        public void OnHardwareBundleChange(HardwarePackage package)
        {
            if (HardwarePackages == null)
            {
                return;
            }

            var isCurrent = CurrentHardwarePackage != null && CurrentHardwarePackage.Id == package.Id;
            HardwarePackages.ReplaceItem(p => p.Id == package.Id, package);
            if (isCurrent)
            {
                CurrentHardwarePackage = package;
                GetHardwarePackageDetails();
            }
        }

        /// <summary>
        /// The hub may report one delete twice, so a package already gone is ignored. The first
        /// remaining package becomes current in place of a deleted current one.
        /// </summary>
        public void OnHardwareBundleDelete(string packageId)
        {
            var package = HardwarePackages?.FirstOrDefault(p => p.Id == packageId);
            if (package == null)
            {
                return;
            }

            HardwarePackages.Remove(package);
            if (package == CurrentHardwarePackage)
            {
                CurrentHardwarePackage = HardwarePackages.FirstOrDefault();
                GetHardwarePackageDetails();
            }
        }
        #endregion

        #region Helpers
        private bool IsValidPackage(HardwarePackage package)
        {
            ErrorText = string.Empty;
            var packages = (IEnumerable<HardwarePackage>)HardwarePackages ?? new List<HardwarePackage>();
            if (!HardwarePackageValidator.IsValidPackageName(package))
            {
                ErrorText = Properties.AppStrings.PackageInvalidNameErrorMessage;
            }
            else if (!HardwarePackageValidator.IsNonExistingName(package, packages))
            {
                ErrorText = Properties.AppStrings.PackageNameExistsErrorMessage;
            }
            else if (!HardwarePackageValidator.IsNonExistingPackage(package, packages))
            {
                ErrorText = Properties.AppStrings.DupliatePackageErrorMessage;
            }
            return string.IsNullOrEmpty(ErrorText);
        }

        /// <summary>
        /// Writes the package into the doors named for it, and names it on doors that already hold
        /// exactly its values.
        /// </summary>
        private void UpdateDoors(HardwarePackage package)
        {
            if (VML.DoorViewModel.Doors == null)
            {
                return;
            }

            var fields = HardwarePackageFields;
            var properties = HardwarePackageUtil.GetListOfHardwareProperties(fields);
            foreach (var door in VML.DoorViewModel.Doors)
            {
                if (!string.IsNullOrEmpty(door.HB) && door.HB.Equals(package.Name))
                {
                    HardwarePackageUtil.UpdateDoorFromHardwarePackage(door, package, fields);
                }
                else if (HardwarePackageUtil.DoorHasPackageValues(door, package, properties))
                {
                    door.HB = package.Name;
                }
            }
        }
        #endregion
    }
}
