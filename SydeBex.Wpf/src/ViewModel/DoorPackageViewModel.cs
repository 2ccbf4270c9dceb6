/*
 * Keeps a project's door packages (named sets of door field values) in step with the server and
 * with the doors on screen. GetDoorPackagesByProjectId fills DoorPackageCollection over HTTP
 * through the AutoMapper mapper. LoadPackageDetailsFromCurrent then turns CurrentDoorPackage into
 * one DoorPackageDetail row per top-level field. An edited row raises PropertyUpdateHandler, which
 * DoorPackageDetailUpdate routes to UpdatePackageWithCurrentDetails; that method writes the value
 * back by reflection, validates, relinks doors and sends a PUT, and reloads from the server when
 * validation fails. The HTTP client, mapper, current project and the other view models are all
 * reached through VML, and doorPackageFields must be assigned before any validation or door update
 * uses it.
 */
#pragma warning disable 1570,1591
namespace SydeBex.Wpf.ViewModel
{
    using AutoMapper;
    using GalroVik.API.Dto.Door;
    using GalroVik.API.Dto.Project;
    using SydeBex.Wpf.Extension;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Utils;
    using SydeBex.Wpf.Validators;
    using SydeBex.Wpf.View;
    using SydeBex.Wpf.View.DialogForms;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// Every setter calls BaseViewModel.OnPropertyChanged with the property name as a string
    /// literal, so renaming a property means changing its literal as well.
    /// </summary>
    public class DoorPackageViewModel : BaseViewModel
    {
        private CollectionView _doorPackageDetailsCollectionView;

        /// <summary>
        /// Holds one row per top-level field of the current package; LoadPackageDetailsFromCurrent
        /// rebuilds it and CombinePackageDetails reads it back.
        /// </summary>
        private ObservableDoorPackageDetailCollection _doorPackageDetails;
        /// <summary>
        /// Assigned as a new instance on each project load, then changed in place by add, remove
        /// and replace.
        /// </summary>
        private ObservableDoorPackageCollection _doorPackageCollection;
        /// <summary>
        /// The view wraps a name-sorted LINQ sequence rather than the collection, so it does not
        /// follow collection changes by itself and UpdateDoorPackagesView rebuilds it after each
        /// change.
        /// </summary>
        private CollectionView _doorPackageCollectionView;
        private DoorPackageDetail _currentDoorPackageDetail;
        private DoorPackage _currentDoorPackage;
        private string _errorText;

        private string _hasSelected;
        private bool _fromDoorPackage;

        /// <summary>
        /// Holds a field name (see GetEditingField) that IsSelectedFieldHasCode and
        /// SetCurrentHeader read.
        /// </summary>
        private string _editingField;

        /// <summary>
        /// Template structures handed to DoorPackageUtil and DoorPackageValidator; it stays null
        /// until something outside this class assigns it.
        /// </summary>
        public List<DoorTemplateStructure> doorPackageFields;
        /// <summary>
        /// Only the detail collection is created here, so handlers can be attached and detached
        /// before any package loads; DoorPackageCollection is first assigned by
        /// GetDoorPackagesByProjectId.
        /// </summary>
        public DoorPackageViewModel() : base()
        {
            DoorPackageDetails = new ObservableDoorPackageDetailCollection();
        }

        #region Properties
        public CollectionView DoorPackageDetailsCollectionView
        {
            get => _doorPackageDetailsCollectionView;
            set
            {
                // Setters compare by reference and raise the change only for a different object.
                if (value != _doorPackageDetailsCollectionView)
                {
                    _doorPackageDetailsCollectionView = value;
                    OnPropertyChanged("DoorPackageDetailsCollectionView");
                }
            }
        }

        public ObservableDoorPackageDetailCollection DoorPackageDetails
        {
            get => _doorPackageDetails;

            set
            {
                if (_doorPackageDetails != value)
                {
                    _doorPackageDetails = value;
                    OnPropertyChanged("DoorPackageDetails");
                }
            }
        }

        public ObservableDoorPackageCollection DoorPackageCollection
        {
            get => _doorPackageCollection;
            set
            {
                if (_doorPackageCollection != value)
                {
                    _doorPackageCollection = value;
                    OnPropertyChanged("DoorPackageCollection");
                }
            }
        }

        public CollectionView DoorPackageCollectionView
        {
            get => _doorPackageCollectionView;
            set
            {
                if (_doorPackageCollectionView != value)
                {
                    _doorPackageCollectionView = value;
                    OnPropertyChanged("DoorPackageCollectionView");
                }
            }
        }

        public DoorPackageDetail CurrentDoorPackageDetail
        {
            get => _currentDoorPackageDetail;
            set
            {
                if (value != _currentDoorPackageDetail)
                {
                    _currentDoorPackageDetail = value;
                    OnPropertyChanged("CurrentDoorPackageDetail");
                }
            }
        }

        public DoorPackage CurrentDoorPackage
        {
            get => _currentDoorPackage;
            set
            {
                if (_currentDoorPackage != value)
                {
                    _currentDoorPackage = value;
                    OnPropertyChanged("CurrentDoorPackage");
                }
            }
        }

        public List<DoorPackage> SelectedDoorPackages { get; set; }

        /// <summary>
        /// Unlike the other setters, this one raises the change on every assignment, so resetting
        /// it to empty at the start of each command always refreshes the bound text.
        /// </summary>
        public string ErrorText { get => _errorText; set { _errorText = value; OnPropertyChanged("ErrorText"); } }

        public string HasSelected { get => _hasSelected; set { _hasSelected = value; OnPropertyChanged("HasSelected"); } }

        public bool FromDoorPackage
        {
            get
            {
                return _fromDoorPackage;
            }
            set
            {
                if (_fromDoorPackage != value)
                {
                    _fromDoorPackage = value;
                    OnPropertyChanged("FromDoorPackage");
                }
            }
        }

        public string EditingField
        {
            get
            {
                return _editingField;
            }
            set
            {
                if (_editingField != value)
                {
                    _editingField = value;
                    OnPropertyChanged("EditingField");
                }
            }
        }
        #endregion

        #region package detail methods
        /// <summary>
        /// Writes the edited row's Content into the CurrentDoorPackage property named by the row's
        /// FieldName. A non-null DoorField value is changed in place; a null property of type
        /// DoorField gets a new DoorField; any other property takes Content directly. For example,
        /// with FieldName "Width", an existing DoorField holding "900" and a new Content of "1000",
        /// the same DoorField object ends up holding "1000".
        /// </summary>
        public async Task<bool> UpdatePackageWithCurrentDetails()
        {
            var fieldName = CurrentDoorPackageDetail.FieldName;
            var content = CurrentDoorPackageDetail.Content;
            // Row field names are the first dotted segment of template field names, so they must
            // match public property names on DoorPackage for this lookup to work.
            var property = CurrentDoorPackage.GetType().GetProperty(fieldName);
            var currentValue = property.GetValue(CurrentDoorPackage);

            if (currentValue != null)
            {
                // The check compares type names, not types.
                if (typeof(DoorField).Name.Equals(currentValue.GetType().Name))
                {
                    currentValue.GetType().GetProperty("Content").SetValue(currentValue, content);
                }
                else
                {
                    // Reflection's SetValue requires Content to be assignable to the property
                    // type.
                    property.SetValue(CurrentDoorPackage, content);
                }
            }
            else if (property.PropertyType == typeof(DoorField))
            {
                property.SetValue(CurrentDoorPackage, new DoorField() { Content = content });
            }
            else
            {
                property.SetValue(CurrentDoorPackage, content);
            }

            // False means there was no current package or validation failed; the local edit is
            // then dropped by fetching the package again.
            bool updated = UpdateDoorPackage();
            if (!updated)
            {
                await RestoreDoorPackage();
            }
            return updated;
        }

        /// <summary>
        /// Being async void, callers cannot await this method, so UpdateDoorPackage returns before
        /// the PUT finishes. A failure is only logged and the local package keeps its changes. The
        /// URL carries no package id, so the server learns which package it is only from the mapped
        /// DTO.
        /// </summary>
        public async void RequestDoorPackageUpdate()
        {

            DoorPackageDto dto = VML.Mapper.Map<DoorPackageDto>(CurrentDoorPackage);
            var response = await VML.Client.PutAsJsonAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorPackages", dto);

            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, "RequestDoorPackageUpdate");
            }
        }

        /// <summary>
        /// For every loaded door: a door whose DoorBundle equals the package name gets its values
        /// overwritten from the package. Any other door, including one linked to a different
        /// package, is linked by name when its values match. For example, with package "P1", a door
        /// already bundled to "P1" is refreshed, and an unbundled door whose fields match is set to
        /// "P1". The name comparison is ordinal and case-sensitive.
        /// </summary>
        public void UpdateDoors(DoorPackage package)
        {
            foreach (var door in VML.DoorViewModel.Doors)
            {
                if (!string.IsNullOrEmpty(door.DoorBundle) && door.DoorBundle.Equals(package.Name))
                {
                    DoorPackageUtil.UpdateDoorWithThePackage(door, package, doorPackageFields);
                }
                else if (DoorPackageUtil.IsMatchingWithPackage(door, package, doorPackageFields))
                {
                    door.DoorBundle = package.Name;
                }
            }
        }

        /// <summary>
        /// Returns false when there is no project, no current package, or a failed response. On
        /// success CurrentDoorPackage becomes a newly mapped object, and DoorPackageCollection
        /// still holds the old instance until OnDoorPackageUpdate replaces it.
        /// </summary>
        public async Task<bool> GetDoorPackagesById()
        {
            if (VML.ProjectViewModel.CurrentProject != null && CurrentDoorPackage != null)
            {
                HttpResponseMessage response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorPackages/" + CurrentDoorPackage.Id);

                if (response.IsSuccessStatusCode)
                {
                    var dto = await response.Content.ReadAsAsync<DoorPackageDto>();
                    CurrentDoorPackage = VML.Mapper.Map<DoorPackage>(dto);
                    return true;
                }
                else
                {
                    Logger.ServerResponseError(response, "GetDoorPackagesById");
                }
            }

            return false;
        }

        /// <summary>
        /// THIS METHOD WILL SET THE ENTIRE SELECTED DOORS PACKAGE VALUES TO THE CURRENT PACKAGE VALUES
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ApplyCurrentPackageToSelectedDoor()
        {
            // For each selected door, the door is linked to the current package and its values are
            // copied locally. A change list is built with the DoorBundle entry first, followed by
            // the door's values for the package fields. SaveUpdates is off while this runs and is
            // switched back on after all batches are sent.
            if (VML.ProjectViewModel.CurrentProject != null && CurrentDoorPackage != null)
            {
                VML.DoorViewModel.SaveUpdates = false;
                List<DoorUpdateDto> doorUpdateList = new List<DoorUpdateDto>();
                foreach (var door in VML.DoorViewModel.SelectedDoors)
                {
                    List<DoorValueDto> doorValueDto = new List<DoorValueDto>();
                    door.DoorBundle = CurrentDoorPackage.Name;
                    doorValueDto.Add(new DoorValueDto(typeof(string))
                    {
                        FieldName = "DoorBundle",
                        Value = CurrentDoorPackage.Name
                    });
                    DoorPackageUtil.UpdateDoorWithThePackage(door, CurrentDoorPackage, doorPackageFields);
                    doorValueDto.AddRange(VML.DoorViewModel.GetValuesInRange(door, doorPackageFields));
                    doorUpdateList.Add(new DoorUpdateDto()
                    {
                        DoorId = door.Id,
                        Changes = doorValueDto
                    });
                }

                // Sends changes in slices of at most 200 using Skip and Take. For example, 450
                // doors give offsets 0, 200 and 400, which produce batches of 200, 200 and 50.
                for (int offset = 0; offset <= doorUpdateList.Count; offset += 200)
                {
                    await VML.DoorViewModel.BatchUpdateDoorValues(doorUpdateList.Skip(offset).Take(200));
                }

                VML.DoorViewModel.SaveUpdates = true;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// ADD A NEW DOOR PACKAGE TO SELECTED PROJECT
        /// </summary>
        /// <returns></returns>
        public async Task<bool> AddDoorPackage()
        {
            // CombinePackageDetails first copies the detail rows into CurrentDoorPackage, so a
            // current project and a current package are both required.
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            CombinePackageDetails();
            return await ValidateAndAddDoorPackage(CurrentDoorPackage);
        }

        /// <summary>
        /// Doors are relinked locally before the POST is sent. The result reflects validation and
        /// the POST status only, and the sorted view is rebuilt either way.
        /// </summary>
        public async Task<bool> ValidateAndAddDoorPackage(DoorPackage doorPackage)
        {
            if (IsValidPackage(doorPackage))
            {
                VML.DoorViewModel.SaveUpdates = false;
                UpdateDoors(doorPackage);
                bool result = await HandleDoorAddRequest(doorPackage);
                UpdateDoorPackagesView();
                return result;
            }
            return false;
        }

        /// <summary>
        /// The POST goes to the package's own ProjectID. On failure, the first loaded package with
        /// the same name is removed from the collection before the error is logged.
        /// </summary>
        private async Task<bool> HandleDoorAddRequest(DoorPackage doorPackage)
        {
            var packageName = doorPackage.Name;
            DoorPackageDto dto = VML.Mapper.Map<DoorPackageDto>(doorPackage);
            var response = await VML.Client.PostAsJsonAsync("projects/" + doorPackage.ProjectID + "/doorPackages", dto);

            if (!response.IsSuccessStatusCode)
            {
                DoorPackage notAddedPackage = DoorPackageCollection.FirstOrDefault(p => p.Name.Equals(packageName));
                if (notAddedPackage != null)
                {
                    DoorPackageCollection.Remove(notAddedPackage);
                }

                Logger.ServerResponseError(response, "HandleDoorAddRequest");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs three checks in order: the name is valid, the name is unused, and the values do not
        /// duplicate another package. The first failing check sets ErrorText and stops, so only one
        /// message shows at a time.
        /// </summary>
        private bool IsValidPackage(DoorPackage doorPackage)
        {
            ErrorText = "";
            if (!DoorPackageValidator.IsValidPackageName(doorPackage))
            {
                ErrorText = Properties.AppStrings.PackageInvalidNameErrorMessage;
                return false;
            }

            if (!DoorPackageValidator.IsNonExistingName(doorPackage, DoorPackageCollection))
            {
                ErrorText = Properties.AppStrings.PackageNameExistsErrorMessage;
                return false;
            }

            if (!DoorPackageValidator.IsNonExistingPackage(doorPackage, DoorPackageCollection, doorPackageFields))
            {
                ErrorText = Properties.AppStrings.DupliatePackageErrorMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the package by id and selects the first remaining package in collection order,
        /// not in sorted view order. The view is rebuilt even when the id is not found.
        /// </summary>
        internal void OnDoorPackageRemoved(string packageId)
        {
            DoorPackage toRemovePackage = DoorPackageCollection.FirstOrDefault(p => p.Id.Equals(packageId));
            if (toRemovePackage != null)
            {
                DoorPackageCollection.Remove(toRemovePackage);
                if (DoorPackageCollection.Count > 0)
                {
                    CurrentDoorPackage = DoorPackageCollection.First();
                    LoadPackageDetailsFromCurrent();
                }
                else
                {
                    CurrentDoorPackage = null;
                }

                if (CurrentDoorPackage == null)
                {
                    // The handler is detached before rows are blanked, so the blanking is not
                    // handled as user edits.
                    DoorPackageDetails.PropertyUpdateHandler -= DoorPackageDetailUpdate;
                    ClearPackageDetailContent();
                }
            }

            UpdateDoorPackagesView();
        }

        private void ClearPackageDetailContent()
        {
            foreach (var item in DoorPackageDetails)
            {
                item.Content = string.Empty;
            }
        }

        /// <summary>
        /// Builds a row for the first dotted segment without adding it to DoorPackageDetails; for
        /// example "Frame.Material" gives a row named "Frame".
        /// </summary>
        public DoorPackageDetail GetPackageDetail(DoorTemplateStructure structure)
        {
            var nestedFields = structure.FieldName.Split('.');
            var fieldName = nestedFields[0];
            return new DoorPackageDetail()
            {
                FieldName = fieldName,
                FieldHeader = structure.Header,
            };
        }


        #region package commands
        /// <summary>
        /// Returns the server's door count for the field, or -1 on a failed response, so callers
        /// must tell -1 apart from 0.
        /// </summary>
        public async Task<long> GetDoorsWithField(string fieldName)
        {
            var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorpackages/fields/" + fieldName + "/doorcount");
            if (response.IsSuccessStatusCode)
                return await response.Content.ReadAsAsync<long>();
            return -1;
        }

        /// <summary>
        /// Deletion is refused while any loaded door's DoorBundle equals the package name. This
        /// method neither checks the DELETE result nor removes the package locally;
        /// OnDoorPackageRemoved removes it by id.
        /// </summary>
        public async Task DeleteCurrentPackage()
        {
            ErrorText = string.Empty;
            if (IsPackageAttached(CurrentDoorPackage))
            {
                ErrorText = Properties.AppStrings.DeletePackageAttachedErrorMessage;
            }
            else
            {
                await DeletePackageById();
            }
            UpdateDoorPackagesView();
        }

        /// <summary>
        /// The name check runs against every loaded package, including the current one, so renaming
        /// a package to its own name sets the name-exists error. Being async void, callers cannot
        /// await the restore.
        /// </summary>
        public async void UpdatePackageName(string newName)
        {
            ErrorText = string.Empty;
            if(DoorPackageCollection.FirstOrDefault(p => p.Name.Equals(newName)) != null)
            {
                ErrorText = Properties.AppStrings.PackageNameExistsErrorMessage;
            }
            else
            {
                CurrentDoorPackage.Name = newName;
                if(!UpdateDoorPackage())
                {
                    await RestoreDoorPackage();
                }
            }

            UpdateDoorPackagesView();
        }

        /// <summary>
        /// Replaces DoorPackageCollection with a new mapped instance and builds the name-sorted
        /// view over it; it returns false when there is no project or the response fails.
        /// </summary>
        public async Task<bool> GetDoorPackagesByProjectId()
        {
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                var response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorPackages");
                if (response.IsSuccessStatusCode)
                {
                    var dtos = await response.Content.ReadAsAsync<ObservableCollection<DoorPackageDto>>();
                    DoorPackageCollection = VML.Mapper.Map<ObservableDoorPackageCollection>(dtos);
                    DoorPackageCollectionView = CollectionViewSource.GetDefaultView(DoorPackageCollection.OrderBy(e => e.Name)) as CollectionView;
                    return true;
                }
                else
                {
                    Logger.ServerResponseError(response, "GetDoorPackagesByProjectId");
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes CurrentDoorPackage by id and returns true only for a success status.
        /// </summary>
        public async Task<bool> DeletePackageById()
        {
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                var response = await VML.Client.DeleteAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorPackages/" + CurrentDoorPackage.Id);

                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion package commands

        /// <summary>
        /// Validates the current package, relinks doors, starts the PUT without waiting for it and
        /// reloads the rows. True therefore means validation passed, not that the server accepted
        /// the change. CurrentProject must be set, because its Id is read here.
        /// </summary>
        public bool UpdateDoorPackage()
        {
            if (CurrentDoorPackage != null)
            {
                var projectId = VML.ProjectViewModel.CurrentProject.Id;

                if (IsValidPackage(CurrentDoorPackage))
                {
                    VML.DoorViewModel.SaveUpdates = false;
                    UpdateDoors(CurrentDoorPackage);
                    RequestDoorPackageUpdate();
                    LoadPackageDetailsFromCurrent();
                    return true;
                }
            }
            return false;
        }

        #region UIUpdaters

        /// <summary>
        /// Replaces any package with the same name rather than adding a second one, then rebuilds
        /// the sorted view.
        /// </summary>
        public void AddDoorPackagesToCurrentList(DoorPackage newPackage)
        {
            DoorPackage toRemove = DoorPackageCollection.FirstOrDefault(p => newPackage.Name.Equals(p.Name));
            if(toRemove != null)
            {
                DoorPackageCollection.Remove(toRemove);
            }
            DoorPackageCollection.Add(newPackage);
            UpdateDoorPackagesView();
        }

        private void UpdateDoorPackagesView()
        {
            DoorPackageCollectionView = CollectionViewSource.GetDefaultView(DoorPackageCollection.OrderBy(x => x.Name)) as CollectionView;
        }

        /// <summary>
        /// CREATE FROM SELECTED DOOR WILL POPUP DIALOG TO ENTER NEW DOOR PACKAGE NAME
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <returns></returns>
        public async Task<bool> CreateDoorPackageFromSelected(MBWindow parentWindow)
        {
            // Errors are shown both in ErrorText and in a message box. Work continues only when
            // there is a project and a current door that has no DoorBundle.
            ErrorText = string.Empty;
            if (VML.DoorViewModel.CurrentDoor == null)
            {
                ErrorText = Properties.AppStrings.DoorPackageCreationError;

                MessageBox.Show(Properties.AppStrings.DoorPackageCreationError, Properties.AppStrings.DoorPackageCreationErrorContent, System.Windows.MessageBoxButton.OK);
            }
            if (VML.DoorViewModel.CurrentDoor != null && !string.IsNullOrEmpty(VML.DoorViewModel.CurrentDoor.DoorBundle))
            {
                ErrorText = Properties.AppStrings.DoorPackageCreatingFromDoorErrorMessage;
                MessageBox.Show(Properties.AppStrings.DoorPackageCreationError, Properties.AppStrings.DoorPackageCreateErrorDoorHasDoorPackage, System.Windows.MessageBoxButton.OK);
            }

            if (VML.ProjectViewModel.CurrentProject != null && VML.DoorViewModel.CurrentDoor != null && string.IsNullOrEmpty(VML.DoorViewModel.CurrentDoor.DoorBundle))
            {
                TextInputDialog textInputDialog = new TextInputDialog(Properties.AppStrings.EnterNewPackageName, Properties.AppStrings.DoorPackageName);
                var result = textInputDialog.ShowDialog(parentWindow);
                if (result == true)
                {
                    var packageName = textInputDialog.InputText;
                    // Only a name that is not blank is used; cancelling the dialog or entering a
                    // blank name ends with the view rebuild and false.
                    if (!string.IsNullOrEmpty(packageName) && !string.IsNullOrWhiteSpace(packageName))
                    {
                        string projectId = VML.ProjectViewModel.CurrentProject.Id;
                        CurrentDoorPackage = new DoorPackage() { ProjectID = projectId, Name = packageName };
                        // The new package is filled from the current door's values; a package with
                        // no details is discarded and a warning is shown.
                        DoorPackageUtil.FillDoorPackageFromDoor(VML.DoorViewModel.CurrentDoor, CurrentDoorPackage, doorPackageFields);
                        if (DoorPackageUtil.HasDetails(CurrentDoorPackage))
                        {
                            if (await ValidateAndAddDoorPackage(CurrentDoorPackage))
                            {
                                // The package is appended only if no loaded package has its name;
                                // on success the method returns without the final view rebuild.
                                if (DoorPackageCollection.FirstOrDefault(p => p.Name.Equals(CurrentDoorPackage.Name)) == null)
                                {
                                    DoorPackageCollection.Add(CurrentDoorPackage);
                                }
                                return true;
                            }
                        }
                        else
                        {
                            CurrentDoorPackage = null;
                            MessageBox.Show(Properties.AppStrings.EmptyPackageError, Properties.AppStrings.DoorPackageCreationErrorContent, System.Windows.MessageBoxButton.OK);
                        }
                    }
                }
            }

            UpdateDoorPackagesView();
            return false;
        }
        #endregion UIUpdaters
        /// <summary>
        /// Returns the first package with an exactly matching name, or null.
        /// </summary>
        public DoorPackage GetLoadedPackageByName(string name)
        {
            return DoorPackageCollection.FirstOrDefault(d => d.Name.Equals(name));
        }

        /// <summary>
        /// If the fetch fails, CurrentDoorPackage stays the locally edited object, and the next two
        /// steps work with that object.
        /// </summary>
        public async Task RestoreDoorPackage()
        {
            await GetDoorPackagesById();
            OnDoorPackageUpdate(CurrentDoorPackage);
            LoadPackageDetailsFromCurrent();
        }

        /// <summary>
        /// The handler is detached while rows are rebuilt and filled, so filling is not treated as
        /// an edit. Template fields that share a first segment collapse into one row; for example
        /// "Frame.Material", "Frame.Color" and "Width" give the rows "Frame" and "Width". Nothing
        /// happens when there is no current package.
        /// </summary>
        public void LoadPackageDetailsFromCurrent()
        {
            if(CurrentDoorPackage != null)
            {
                DoorPackageDetails.PropertyUpdateHandler -= DoorPackageDetailUpdate;
                List<DoorTemplateStructure> fields = VML.ProjectViewModel.GetDoorPackageFields();
                DoorPackageDetails.Clear();
                // fetch from package
                foreach (DoorTemplateStructure structure in fields)
                {
                    var detail = FindAndGetDoorPackageDetail(structure);
                    DoorPackageUtil.FillDetailFromPackage(detail.FieldName, CurrentDoorPackage, detail);
                }
                DoorPackageDetails.PropertyUpdateHandler += DoorPackageDetailUpdate;
            }
        }

        /// <summary>
        /// Returns the existing row for the first dotted segment, or creates and adds one. The
        /// header comes from the structure that created the row.
        /// </summary>
        public DoorPackageDetail FindAndGetDoorPackageDetail(DoorTemplateStructure structure)
        {
            var nestedFields = structure.FieldName.Split('.');
            var packageFieldName = nestedFields[0];
            DoorPackageDetail packageDetail = DoorPackageDetails.FirstOrDefault(s => s.FieldName.Equals(packageFieldName));
            if (packageDetail == null)
            {
                packageDetail = new DoorPackageDetail()
                {
                    FieldName = packageFieldName,
                    FieldHeader = structure.Header
                };
                DoorPackageDetails.Add(packageDetail);
            }

            return packageDetail;
        }

        /// <summary>
        /// Subscribed through PropertyUpdateHandler; being async void, the update runs without the
        /// event source waiting for it.
        /// </summary>
        public async void DoorPackageDetailUpdate(DoorPackageDetail doorPackageDetails, EventArgs e)
        {
            if (VML.DoorPackageViewModel.CurrentDoorPackage != null)
            {
                /// only update package via the view model
                await UpdatePackageWithCurrentDetails();
            }
            else
            {
                MessageBox.Show(Properties.AppStrings.DoorPackageUpdateErrorContent, Properties.AppStrings.DoorPackage, System.Windows.MessageBoxButton.OK);
            }
        }

        #region UpdateCollection
        public void OnDoorPackageUpdate(DoorPackage package)
        {
            // Whether the package is current is decided before the replacement. When there is no
            // current package, comparing with null gives false, so only the collection is updated.
            // package.Id must not be null.
            var isCurrent = package.Id.Equals(CurrentDoorPackage?.Id);
            DoorPackageCollection.ReplaceItem(p => p.Id.Equals(package.Id), package);

            if (isCurrent)
            {
                CurrentDoorPackage = package;
            }
        }

        /// <summary>
        /// Looks only at doors loaded in DoorViewModel and compares by package name.
        /// </summary>
        private bool IsPackageAttached(DoorPackage package)
        {
            return VML.DoorViewModel.Doors.Contains(d => !string.IsNullOrEmpty(d.DoorBundle) && d.DoorBundle.Equals(package.Name));
        }

        #endregion

        #region added for quick fix
       
        /// <summary>
        /// Reverses LoadPackageDetailsFromCurrent by writing each row's content back into
        /// CurrentDoorPackage. Template fields that share a first segment write the same row more
        /// than once.
        /// </summary>
        private void CombinePackageDetails()
        {
            var fields = VML.ProjectViewModel.GetDoorPackageFields();
            foreach (var field in fields)
            {
                var nestedFields = field.FieldName.Split('.');
                var fieldName = nestedFields[0];
                DoorPackageUtil.FillPackageFromField(fieldName, CurrentDoorPackage, DoorPackageDetails);
            }
        }

        public bool HasSelectedDoorPackage()
        {
            if (CurrentDoorPackage != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for a non-null list, even an empty one.
        /// </summary>
        public bool HasSelectedDoors()
        {
            if (VML.DoorViewModel.SelectedDoors != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares EditingField with the full dotted field names of the project structure, not
        /// their first segment, so a dotted field only matches an EditingField holding the same
        /// dotted name.
        /// </summary>
        public bool IsSelectedFieldHasCode()
        {
            var selectedField = EditingField;
            return VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Any(t => t.FieldName.Equals(selectedField) && t.HasCode);
        }

        /// <summary>
        /// Marks the door package view as the active source, clears the matching flags of the other
        /// views, and passes EditingField on. EditingField should therefore be set, for example
        /// from GetEditingField, before this runs.
        /// </summary>
        public void SetCurrentHeader()
        {
            FromDoorPackage = true;
            VML.DoorViewModel.FromDoor = false;
            VML.DoorPivotFlyoutViewModel.FromDoorPivotView = false;
            VML.HardwareBundleViewModel.FromHardwarePackage = false;
            VML.HardwareBundleViewModel.FromHardwarePackageAdd = false;
            VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
            VML.ProjectCodeViewModel.SelectedField = EditingField;
        }

        /// <summary>
        /// Returns the field name of the first structure whose header matches, or null when none
        /// does.
        /// </summary>
        public string GetEditingField(string headerName)
        {
            return VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Where(t => t.Header.Equals(headerName)).FirstOrDefault()?.FieldName;
        }

        /// <summary>
        /// The null checks cover a collection that was never loaded. The collections are cleared in
        /// place, so bindings and handlers stay on the same instances.
        /// </summary>
        public void CleanDoorPackageData()
        {
            DoorPackageDetails?.Clear();
            DoorPackageCollection?.Clear();
            CurrentDoorPackageDetail = null;
            CurrentDoorPackage = null;
        }

        /// <summary>
        /// Unlike GetDoorsWithField, this trims the name to its first dotted segment before asking.
        /// For example "Frame.Material" queries "Frame". It returns -1 on a failed response.
        /// </summary>
        public async Task<long> GetDoorPackageCountWithField(string fieldName)
        {
            var nestedFields = fieldName.Split('.');
            var field = nestedFields[0];
            HttpResponseMessage response;
            response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doorpackages/fields/" + field + "/count");
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsAsync<long>();
            }
            return -1;
        }
        #endregion added for quick fix
    }
}
