/*
 * Keeps the current project's door list for a WPF grid in step with a REST server. GetAllDoors
 * loads the doors and wires their change events. Each property update raised by the collection
 * then goes through OnDoorUpdate to UpdateDoor. That path either sends the edited field alone or,
 * for a field tied to a hardware or door package, asks the user whether to update the package,
 * detach the door or reload it. Edits are gathered as field-value pairs in DoorUpdates and sent
 * per door, and SaveUpdates gates whether a change is saved at all, so code that edits doors sets
 * it true before the edit and false after. Changes pushed by the server arrive through OnDoorAdd,
 * OnDoorUpdate and OnDoorDelete. CurrentDoor and EditingField together name the cell being edited,
 * and most save paths read them.
 */
using AutoMapper;
using GalroVik.API.Dto;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.RequestModels;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.View.Converters;
using SydeBex.WpfControls.MBDataGrid;
using SydeBex.WpfControls.MBDataGridExtended;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Models.Proxy;
using System.Reflection;
using static System.Windows.MessageBox;

namespace SydeBex.Wpf.ViewModel
{
    public class DoorViewModel : BaseViewModel
    {
        /// <summary>
        /// A server update for the door that is both current and the only selection is parked here
        /// instead of replacing the grid item, and ApplyLastDoorChange puts it in later; it holds
        /// one door at most, the latest one.
        /// </summary>
        private Door LastDoorChange = null;
        /// <summary>
        /// Static, so every instance shares it; AddDoorToList holds it around its look-up-then-add,
        /// so a door pushed by the server and the same door returned by CreateDoor cannot both be
        /// added.
        /// </summary>
        private static object doorFunctionLock = new object();
        private DateTime TimerStart { get; set; }
        /// <summary>
        /// Gate read by the door change handlers: only while it is true does a property change
        /// queue or send a save.
        /// </summary>
        public bool SaveUpdates { get; set; }
        /// <summary>
        /// Invoked by CreateDoor after the new door is in the list and made current, and before its
        /// project codes are sent; it may be null.
        /// </summary>
        public Action AfterDoorCreated { get; set; }

        private bool _canAdjustColumnHeaders;
        private bool _areAllColumnsReadOnly = false;

        public bool CanAdjustColumnHeaders
        {
            get
            {
                return _canAdjustColumnHeaders;
            }
            set
            {
                if (value != _canAdjustColumnHeaders)
                {
                    _canAdjustColumnHeaders = value;
                    OnPropertyChanged("CanAdjustColumnHeaders");
                }
            }
        }
        /// <summary>
        /// Setting this also sets AreNotAllColumnsReadOnly to the opposite, so both flags stay
        /// inverse when set through here; change is raised even when the value is the same.
        /// </summary>
        public bool AreAllColumnsReadOnly 
        { 
            get 
            {
                return _areAllColumnsReadOnly;
            } 
            set 
            {
                _areAllColumnsReadOnly = value;
                AreNotAllColumnsReadOnly = !value;
                OnPropertyChanged("AreAllColumnsReadOnly");
            } 
        }
        private bool _areNotAllColumnsReadOnly = true;
        /// <summary>
        /// Kept as the inverse of AreAllColumnsReadOnly by that property's setter, and starts true
        /// to match its false default.
        /// </summary>
        public bool AreNotAllColumnsReadOnly
        {
            get
            {
                return _areNotAllColumnsReadOnly;
            }
            set
            {
                _areNotAllColumnsReadOnly = value;
                OnPropertyChanged("AreNotAllColumnsReadOnly");
            }
        }

        public DataGrid DoorsGrid { get; set; }

        /// <summary>
        /// Queue of field-value pairs for CurrentDoor, sent in one request by SendUpdateInfo.
        /// HandleDoorUpdate and DeletePackageValues clear it after sending, so entries queued
        /// earlier by other handlers, such as HB or a .Qty field, go out with the next send.
        /// </summary>
        public List<DoorValueDto> DoorUpdates = new List<DoorValueDto>();
        /// <summary>
        /// Copies taken by CacheFilters of the grid's column filters and of the flyout's filters,
        /// restored by ResetFromCachedFilters.
        /// </summary>
        private List<MBFilters> _doorFilters  = new List<MBFilters>();
        private List<SydeBex.Wpf.Models.Filter> _filtersForFlyout  = new List<SydeBex.Wpf.Models.Filter>();

        private bool _isRevitSideUpdate;
        public bool IsRevitSideUpdate 
        {
            get
            {
                return _isRevitSideUpdate;
            }
            set
            {
                _isRevitSideUpdate = value;
                OnPropertyChanged("IsRevitSideUpdate");
            }
        }

        public DoorViewModel()
        {
        }

        /// <summary>
        /// Starts a separate thread running UpdateFromThread and returns at once.
        /// </summary>
        public void CheckGridPerformance()
        {
            Thread t = new Thread(new ThreadStart(UpdateFromThread));
            t.Start();
        }

        private async void UpdateFromThread()
        {
            // One Random serves the whole walk, and count drives both the random length and the
            // numeric suffix on each text.
            var random = new Random();
            var count = 0;
            // Works on a snapshot of Doors, so doors added or removed meanwhile do not disturb the
            // loop.
            foreach (var door in new List<Models.Door>(Doors))
            {
                // The random part of Building has 2 characters on even counts, 6 on odd multiples
                // of 3 and 9 otherwise: counts 0, 1, 2, 3 give lengths 2, 9, 2, 6.
                int randomLength = 9;
                if (count % 2 == 0)
                {
                    randomLength = 2;
                }
                else if (count % 3 == 0)
                {
                    randomLength = 6;
                }
                var randomStr = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", randomLength)
                    .Select(s => s[random.Next(s.Length)]).ToArray());
                // The edits below are made on the live door, so they change the grid item itself
                // and not a copy.
                CurrentDoor = door;

                door.Building = $"{randomStr}  ________*  " + $"{count}";
                door.Comment = "Count :   ___  ___*  " + $"{count}";
                door.Floor = "Count :  _ __ ___ *  " + $"{count}";
                // The whole mapped door is PUT as JSON, unlike the field-value updates elsewhere;
                // the pause after it spaces the requests about one second apart.
                var projectId=VML.ProjectViewModel.CurrentProject.Id;
                DoorDto dto = VML.Mapper.Map<DoorDto>(door);
                await VML.Client.PutAsJsonAsync($"projects/{projectId}/doors/{dto.Id}", dto);
                Thread.Sleep(1000);
                count++;
            }
        }

        /// <summary>
        /// Applies door changes pushed by the server. Doors are matched by Id and swapped in by
        /// ReplaceItem, except the door that is current and the only selection, which is parked in
        /// LastDoorChange so the row under edit is not replaced; if several such pushes arrive,
        /// only the last is kept. A null list is ignored.
        /// </summary>
        public void OnDoorUpdate(IEnumerable<Models.Door> doorList)
        {
            if (doorList != null)
            {
                SydeBex.Wpf.Models.Door currentDoor = VML.DoorViewModel.CurrentDoor;
                int oldindex = VML.DoorPage.DoorsGrid.Items.IndexOf(currentDoor);
                foreach (Door door in doorList)
                {
                    if (CurrentDoor != null && CurrentDoor.Id.Equals(door.Id) && SelectedDoors.Count==1)
                    {
                        LastDoorChange = door;
                    }
                    else
                    {
                        Doors.ReplaceItem((d => d.Id.Equals(door.Id)), door);
                    }
                }
            }
        }


        /// <summary>
        /// Removes each pushed door that is found by Id; an Id not in the list is skipped, so a
        /// repeated delete has no effect.
        /// </summary>
        public void OnDoorDelete(IEnumerable<Door> doorList)
        {
            foreach (Door door in doorList)
            {
                var searchedDoor = Doors.Where(x => x.Id == door.Id).FirstOrDefault();
                if (searchedDoor != null)
                {
                    Doors.Remove(searchedDoor);
                }
            }
        }

        /// <summary>
        /// Maps the pushed doors and adds each through AddDoorToList, so a door already present by
        /// Id, such as one CreateDoor just added, is left as it is.
        /// </summary>
        public void OnDoorAdd(IEnumerable<Door> doorDtoList)
        {
            var addedDoorList = VML.Mapper.Map<IEnumerable<Models.Door>>(doorDtoList);
            foreach (Door doorDto in addedDoorList)
            {
                AddDoorToList(doorDto);
            }
        }

        /// <summary>
        /// Handler for a property change on any door in Doors. When SaveUpdates is set, it runs
        /// UpdateDoor on the thread pool and blocks the caller until it finishes. If the duplicate
        /// door number flyout is open, it then refreshes that flyout's filter list. With
        /// SaveUpdates false the change is not saved.
        /// </summary>
        public void OnDoorUpdate(Models.Door door, EventArgs e)
        {
            Task.Run(async () =>
            {
                if (SaveUpdates )
                {
                    await UpdateDoor();
                    if (VML.DuplicateDoorNumberFlyoutViewModel.HasOpenedDoorNoDuplicateFlyout)
                    {
                        VML.DuplicateDoorNumberFlyoutViewModel.AddValuesToDuplicateDoorFilterList();
                    }
                }
            }).GetAwaiter().GetResult();
        }
        

        /// <summary>
        /// Runs before a hardware Content changes from empty. A quantity not yet set is set to 1
        /// without raising change events, and the Qty field is queued in DoorUpdates so that it
        /// goes out with the same request as the content; a quantity already set is kept.
        /// </summary>
        public void BeforeHardwareContentChanged(Hardware source, EventArgs e)
        {
            // Example: editing H1.Content on a door with no content and no Qty makes Qty 1 and
            // queues field H1.Qty with value 1; EditingField has to end in .Content for the
            // replace to name the quantity field.
            if (string.IsNullOrEmpty(source.Content) && source.Qty == null)
            {
                source.SetQtyNoTrigger(1);
                if (SaveUpdates)
                {
                    DoorUpdates.Add(new DoorValueDto(typeof(int))
                    {
                        Value = 1,
                        FieldName = EditingField.Replace(".Content",".Qty")
                    });
                }
            }
        }

        /// <summary>
        /// Runs after a hardware Content change. When the content is now empty, the quantity is
        /// cleared without raising events and, if saving, a null for the matching .Qty field is
        /// queued. Non-empty content leaves Qty alone, so together with
        /// BeforeHardwareContentChanged this ties Qty to whether Content is filled.
        /// </summary>
        public void AfterHardwareContentChanged(Hardware source, EventArgs e)
        {
            if (string.IsNullOrEmpty(source.Content))
            {
                source.SetQtyNoTrigger(null);
                if (SaveUpdates)
                {
                    DoorUpdates.Add(new DoorValueDto(typeof(int?))
                    {
                        Value = null,
                        FieldName = EditingField.Replace(".Content", ".Qty")
                    });
                }
            }
        }

        /// <summary>
        /// Reports whether any realized row container of the door grid has a WPF validation error.
        /// Rows the grid has not generated, such as those scrolled out of a virtualizing view, give
        /// a null container and are skipped. FirstOrDefault over the bools gives true at the first
        /// error and false when there is none or the grid is empty.
        /// </summary>
        public bool DoorViewHasErrors()
        {
            var grid = VML.DoorPage.DoorsGrid;
            return grid.ItemsSource.Cast<object>()
                .Select(i => grid.ItemContainerGenerator.ContainerFromItem(i))
                .Where(c => c != null)
                .Select(c => Validation.GetHasError(c))
                .FirstOrDefault(x => x);
        }

        /// <summary>
        /// GETs projects/{id}/doors, maps the DTOs to a new ObservableDoorCollection and assigns it
        /// to Doors, which raises change and resets DoorCount. The three door events are wired on
        /// the new collection. The default view is stored straight into the backing field, so no
        /// DoorsView change is raised. On failure the old list stays, and false is returned after
        /// logging.
        /// </summary>
        public async Task<bool> GetAllDoors(string projectId)
        {
            HttpResponseMessage response = await VML.Client.GetAsync("projects/" + projectId + "/doors");

            if (response.IsSuccessStatusCode)
            {
                var doorDTOs = await response.Content.ReadAsAsync<ObservableCollection<DoorDto>>();

                    Doors = VML.Mapper.Map<ObservableDoorCollection>(doorDTOs);
                    Doors.PropertyUpdatedEventHandler += OnDoorUpdate;
                    Doors.HardwareContentChanged += BeforeHardwareContentChanged;
                    Doors.AfterHardwareContentChanged += AfterHardwareContentChanged;
                    _doorsView = (CollectionView)CollectionViewSource.GetDefaultView(Doors);
                return true;
            }
            else
            {
                Logger.ServerResponseError(response,"GetAllDoors");
                return false;
            }
        }

        /// <summary>
        /// Routes the pending edit of EditingField on CurrentDoor by EditingFieldType. A general
        /// field, or a package field on a door not attached to a package, is sent alone through
        /// HandleDoorUpdate. A package field on an attached door selects that package by name and
        /// hands over to the package dialog. Returns true in every case.
        /// </summary>
        public async Task<bool> UpdateDoor()
        {

            switch (EditingFieldType)
            {
                case Models.PackageFieldType.GENERAL:
                    HandleDoorUpdate();
                    break;
                case Models.PackageFieldType.HARDWAREPACKAGE:
                    if (string.IsNullOrEmpty(CurrentDoor.HB))
                    {
                        HandleDoorUpdate();
                    }
                    else
                    {
                        VML.HardwareBundleViewModel.CurrentHardwarePackage = VML.HardwareBundleViewModel.HardwarePackages.FirstOrDefault(h => h.Name.Equals(CurrentDoor.HB));
                        await HandleHardwarePackageUpdate();
                    }
                    break;
                case Models.PackageFieldType.DOORPACKAGE:
                    if (string.IsNullOrEmpty(CurrentDoor.DoorBundle))
                    {
                        HandleDoorUpdate();
                    }
                    else
                    {
                        VML.DoorPackageViewModel.CurrentDoorPackage = VML.DoorPackageViewModel.DoorPackageCollection.FirstOrDefault(h => h.Name.Equals(CurrentDoor.DoorBundle));
                        await HandleDoorPackageUpdate();
                    }
                    break;

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Maps all given doors and PUTs the list as JSON to projects/{id}/doors/ in a single
        /// request; a non-success status is logged and gives false.
        /// </summary>
        public async Task<bool> UpdateAllDoors(IEnumerable<Models.Door> doors)
        {
            List<DoorDto> doorDtos = VML.Mapper.Map<List<DoorDto>>(doors);
            HttpResponseMessage res = await VML.Client.PutAsJsonAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doors/", doorDtos);
            if (!res.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(res,"UpdateAllDoors");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks whether the edit of a package field should change the hardware package. Yes writes
        /// the door's value into the package and saves it, with SaveUpdates turned off first so
        /// door changes raised meanwhile are not saved by OnDoorUpdate. No detaches the door by
        /// clearing HB and sends the edited field and the empty HB together. Cancel reloads the
        /// door from the server to undo the local edit.
        /// </summary>
        public async Task HandleHardwarePackageUpdate()
        {
            switch (MessageBox.Show(AppStrings.HardwarePackageUpdateMessageContent, AppStrings.HardwarePackageUpdateMessageHeader, MessageBoxButton.YesNoCancel))
            {
                case MessageBoxResult.Yes:
                    SaveUpdates = false;
                    await UpdateHardwarePackageFromDoor(VML.HardwareBundleViewModel.CurrentHardwarePackage, CurrentDoor);
                    break;
                case MessageBoxResult.No:
                    CurrentDoor.HB = string.Empty;
                    // Queued before HandleDoorUpdate, which adds the edited field to the same list
                    // and sends both in one request; its RemoveAll drops only entries for the
                    // edited field, so HB stays.
                    DoorUpdates.Add(new DoorValueDto(typeof(string))
                    {
                        Value = CurrentDoor.HB,
                        FieldName = "HB"
                    });
                    HandleDoorUpdate();
                    break;
                case MessageBoxResult.Cancel:
                    // The reloaded door goes through OnDoorUpdate, so if it is still current and
                    // the only selection it is parked in LastDoorChange rather than shown at once.
                    if (VML.DoorViewModel.CurrentDoor != null)
                    {
                        await RestoreDoor(VML.DoorViewModel.CurrentDoor.Id, VML.ProjectViewModel.CurrentProject.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Offers the same three choices for a door package field; unlike the hardware branch, Yes
        /// leaves SaveUpdates as it is.
        /// </summary>
        public async Task HandleDoorPackageUpdate()
        {
            switch (MessageBox.Show(AppStrings.DoorPackageUpdateMessageContent, AppStrings.DoorPackageUpdateMessageHeader, MessageBoxButton.YesNoCancel))
            {
                case MessageBoxResult.Yes:
                    await UpdateDoorPackageFromDoor();
                    break;
                case MessageBoxResult.No:
                    CurrentDoor.DoorBundle = string.Empty;
                    DoorUpdates.Add(new DoorValueDto(typeof(string))
                    {
                        Value = CurrentDoor.DoorBundle,
                        FieldName = "DoorBundle"
                    });
                    HandleDoorUpdate();
                    break;
                case MessageBoxResult.Cancel:
                    if (VML.DoorViewModel.CurrentDoor != null)
                    {
                        await RestoreDoor(VML.DoorViewModel.CurrentDoor.Id, VML.ProjectViewModel.CurrentProject.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when SelectedDoors is null.
        /// </summary>
        public List<string> GetSelectedDoorIDs()
        {
            var selectedIds = SelectedDoors?.Select(x => x.Id);
            return selectedIds?.ToList();
        }

        /// <summary>
        /// Reads the current value at the EditingField path, for example H1.Content, from
        /// CurrentDoor. Any queued entry for that same field is replaced so only the latest value
        /// goes, and the queue is sent for CurrentDoor. A null value is typed as string. The queue
        /// is then cleared so the next edit starts empty.
        /// </summary>
        private void HandleDoorUpdate()
        {
            object updatedValue = ObjectUtil.GetPropertyInfo(CurrentDoor, EditingField);
            DoorUpdates.RemoveAll(x => x.FieldName.Equals(EditingField));

            DoorUpdates.Add(new DoorValueDto(updatedValue?.GetType() ?? typeof(string))
            {
                FieldName = EditingField,
                Value = updatedValue
            });

            SendUpdateInfo(CurrentDoor);

            DoorUpdates.Clear();
        }

        /// <summary>
        /// Builds one entry per given template field holding the door's current value at that path;
        /// every entry is typed as string whatever the value's runtime type, and nothing is sent.
        /// </summary>
        public List<DoorValueDto> GetValuesInRange(Models.Door door, IEnumerable<DoorTemplateStructure> fields)
        {
            var values = new List<DoorValueDto>();
            foreach (var field in fields)
            {
                var updatedValue = ObjectUtil.GetPropertyInfo(door, field.FieldName);
                values.Add(new DoorValueDto(typeof(string))
                {
                    FieldName = field.FieldName,
                    Value = updatedValue
                });
            }
            return values;
        }

        /// <summary>
        /// Copies the edited field from the door into the package and drops package fields left
        /// empty. If nothing is left, it strips the package from every door using it before saving
        /// the package. If the save fails, the package and the door are both reloaded from the
        /// server; both requests start before either is awaited, so they run side by side.
        /// </summary>
        private async Task UpdateHardwarePackageFromDoor(HardwarePackage package, Models.Door door)
        {
            VML.HardwareBundleViewModel.CurrentHardwarePackage = HardwarePackageUtil.UpdateHardwarePackageFromDoor(door, package, VML.DoorViewModel.EditingField);
            VML.HardwareBundleViewModel.RemoveEmptyFieldsFromPackage();
            await RemovePackageFromDoorsIfEmpty();
            if (!await VML.HardwareBundleViewModel.UpdateHardwareBundle())
            {
                var sendUpdate = VML.HardwareBundleViewModel.RestoreHardwareBundle(package.Id, package.ProjectId);
                var doorRestored = RestoreDoor(door.Id, door.ProjectId);
                await sendUpdate;
                await doorRestored;
            }
        }

        /// <summary>
        /// Acts only when the current hardware package has no details left. Each door carrying its
        /// name gets its own clear request through DeleteHardwarePackageValuesAsync, and all run
        /// concurrently. With no matching doors, WhenAll on the empty list completes at once.
        /// </summary>
        private async Task RemovePackageFromDoorsIfEmpty()
        {
            List<Task> tasks = new List<Task>();
            if (VML.HardwareBundleViewModel.CurrentHardwarePackage.HardwarePackageDetails.Count == 0)
            {
                // Doors with no HB are skipped.
                foreach (var door in Doors.Where(x => VML.HardwareBundleViewModel.CurrentHardwarePackage.Name.Equals(x.HB)))
                {
                    var task = DeleteHardwarePackageValuesAsync(door);
                    tasks.Add(task);
                }
            }
            await Task.WhenAll(tasks);
        }
        /// <summary>
        /// Fills the current door package from the edited field of CurrentDoor and saves it
        /// synchronously; on failure it shows the error, then reloads the package and the door side
        /// by side.
        /// </summary>
        private async Task UpdateDoorPackageFromDoor()
        {
            DoorPackage package = VML.DoorPackageViewModel.CurrentDoorPackage;
            DoorPackageUtil.FillDoorPackageFromDoor(CurrentDoor, package, EditingField);

            if (!VML.DoorPackageViewModel.UpdateDoorPackage())
            {
                MessageBox.Show(AppStrings.UpdateError, VML.DoorPackageViewModel.ErrorText, MessageBoxButton.OK);
                var sendUpdate = VML.DoorPackageViewModel.RestoreDoorPackage();
                var doorRestored = RestoreDoor(CurrentDoor.Id, CurrentDoor.ProjectId);
                await sendUpdate;
                await doorRestored;
            }
        }

        /// <summary>
        /// Sends everything queued in DoorUpdates for the given door as one field-value request and
        /// mirrors the outcome in ProjectActionSuccessful.
        /// </summary>
        private async Task<bool> SendUpdateInfo(Models.Door door)
        {
            ProjectActionSuccessful = await SendAndWaitForUpdateRequest(door.Id, DoorUpdates);
            return ProjectActionSuccessful;
        }

        /// <summary>
        /// PUTs the field-value list to projects/{projectId}/doors/{doorId}, using the project that
        /// is current at call time. ProjectActionSuccessful is overwritten with this call's
        /// outcome, so with several calls in flight it ends with whichever finished last.
        /// </summary>
        private async Task<bool> SendAndWaitForUpdateRequest(string doorId, List<DoorValueDto> updateInfo)
        {
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage responseMessage = await VML.Client.PutAsync("projects/" + projectId + "/doors/" + doorId, VML.GetStringContent(updateInfo));
            ProjectActionSuccessful = responseMessage.IsSuccessStatusCode;
            if (!responseMessage.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(responseMessage,"SendAndWaitForUpdateRequest");
            }
            return ProjectActionSuccessful;
        }

        /// <summary>
        /// PUTs a list of per-door updates to projects/{id}/doors/all in one request, serialized
        /// through VML.GetStringContent like the single-door path.
        /// </summary>
        public async Task<bool> BatchUpdateDoors(List<DoorUpdateDto> updateInfo)
        {
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage responseMessage = await VML.Client.PutAsync("projects/" + projectId + "/doors/all", VML.GetStringContent(updateInfo));
            ProjectActionSuccessful = responseMessage.IsSuccessStatusCode;
            if (!responseMessage.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(responseMessage, "BatchUpdateDoors");
            }
            return ProjectActionSuccessful;
        }
        /// <summary>
        /// POSTs new doors to projects/{id}/doors/all and returns the doors the server sends back,
        /// mapped to models; they are not added to Doors here. On failure an empty collection is
        /// returned after logging.
        /// </summary>
        public async Task<ObservableDoorCollection> BatchAddNewDoors(IEnumerable<Models.Door> newDoors)
        {
            var newDoorsDtos = VML.Mapper.Map<IEnumerable<DoorDto>>(newDoors);
            HttpResponseMessage responseMessage = await VML.Client.PostAsJsonAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/doors/all", newDoorsDtos);
            if (responseMessage.IsSuccessStatusCode)
            {
                var updatedDoorDtos = await responseMessage.Content.ReadAsAsync<ObservableCollection<DoorDto>>();

                return VML.Mapper.Map<ObservableDoorCollection>(updatedDoorDtos);
            }
            else
            {
                Logger.ServerResponseError(responseMessage,"BatchAddNewDoors");
                return new ObservableDoorCollection();
            }
        }

        /// <summary>
        /// Sends the same field and value to every door, one request per door, all started together
        /// and awaited as a group; the shared ProjectActionSuccessful keeps the result that
        /// finished last.
        /// </summary>
        public async Task UpdateDoors(List<Door> doors, string field, Object value)
        {
            await Task.WhenAll(doors
                .Select(d => SendDoorUpdate(d.Id, field, value)));
        }

        /// <summary>
        /// Wraps one field and value into a single-entry list and sends it for the door; the
        /// entry's type is the value's runtime type, so a string such as "V" gives typeof(string).
        /// </summary>
        public async Task<bool> SendDoorUpdate(string doorId, string fieldname, Object value)
        {
            var updateInfo = new List<DoorValueDto>();
            updateInfo.Add(new DoorValueDto(value.GetType() ?? typeof(string))
            {
                FieldName = fieldname,
                Value = value
            });

            ProjectActionSuccessful = await SendAndWaitForUpdateRequest(doorId, updateInfo);

            return ProjectActionSuccessful;
        }

        /// <summary>
        /// GETs the door as the server has it and queues it for OnDoorUpdate on the UI dispatcher
        /// without waiting, so the grid changes on the UI thread; a non-success status is logged.
        /// </summary>
        private async Task RestoreDoor(string doorId, string projectId)
        {
            var response = await VML.Client.GetAsync("projects/" + projectId + "/doors/" + doorId);
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response,"RestoreDoor");
            }
            var updatedDoorDto = await response.Content.ReadAsAsync<DoorDto>();
            var existingDoor = VML.Mapper.Map<Door>(updatedDoorDto);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnDoorUpdate(new List<Models.Door> { existingDoor });
            }));
        }

        /// <summary>
        /// Installs CustomFilter as the predicate of the door view; RemoveCustomFilter sets it back
        /// to null, which shows every door.
        /// </summary>
        public void SetCustomFilter()
        {
            VML.DoorViewModel.DoorsView.Filter = CustomFilter;
        }
        public void RemoveCustomFilter()
        {
            VML.DoorViewModel.DoorsView.Filter = null;
        }

        /// <summary>
        /// True when CurrentDoor is attached to a loaded hardware package and the edited field is
        /// flagged as a hardware package field in the project structure; only then is that package
        /// made current. An empty HB, or one naming no loaded package, gives false.
        /// </summary>
        private bool IsPartOfHardwarePackage()
        {
            var bundle = CurrentDoor.HB;
            if (!String.IsNullOrEmpty(bundle))
            {
                var hp = VML.HardwareBundleViewModel.HardwarePackages.FirstOrDefault(h => h.Name.Equals(bundle));
                if (hp != null)
                {
                    var fieldName = VML.DoorViewModel.EditingField;
                    bool isHardwarePackageField = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Contains(s => s.FieldName.Equals(fieldName) && s.IsHardwarePackage);
                    if (isHardwarePackageField)
                    {
                        VML.HardwareBundleViewModel.CurrentHardwarePackage = hp;
                    }
                    return isHardwarePackageField;
                }
            }

            return false;
        }

        /// <summary>
        /// Same check for door packages: the door's DoorBundle must name a loaded package, and the
        /// edited field must be a door package field, before that package is made current.
        /// </summary>
        private bool IsPartOfDoorPackage()
        {
            var doorBundle = CurrentDoor.DoorBundle;
            if (!String.IsNullOrEmpty(doorBundle))
            {
                var dp = VML.DoorPackageViewModel.GetLoadedPackageByName(doorBundle);
                if (dp != null)
                {
                    bool isDoorPackageField = VML.ProjectViewModel.IsDoorPackage(EditingField);
                    if (isDoorPackageField)
                    {
                        VML.DoorPackageViewModel.CurrentDoorPackage = dp;
                    }
                    return isDoorPackageField;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the create form a fresh empty door; CreateDoor reads its Building, DoorNo, Floor
        /// and DoorId.
        /// </summary>
        public void InitilaizeNewDoor()
        {
            NewDoor = new Models.Door();
        }

        /// <summary>
        /// Builds a door from the four form fields with DoorQty 1 and the current project's Id and
        /// Revision, and POSTs it to project/{id}/door. The server's copy, carrying its assigned
        /// Id, goes through AddDoorToList, which returns the door already present if a push for it
        /// arrived first; that instance becomes CurrentDoor. Then AfterDoorCreated runs and project
        /// codes are sent.
        /// </summary>
        public async Task<bool> CreateDoor()
        {
            Models.Door creatingDoor = new Models.Door()
            {
                Building = NewDoor.Building,
                DoorNo = NewDoor.DoorNo,
                Floor = NewDoor.Floor,
                DoorId = NewDoor.DoorId,
                DoorQty = 1,
                ProjectId = VML.ProjectViewModel.CurrentProject.Id,
                Revision = VML.ProjectViewModel.CurrentProject.Revision,
            };

            DoorDto newDoorDTO = VML.Mapper.Map<DoorDto>(creatingDoor);
            string url = "project/" + VML.ProjectViewModel.CurrentProject.Id + "/door";
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync(url, newDoorDTO);
            if (response.IsSuccessStatusCode)
            {
                HttpContent responseContent = response.Content;
                DoorDto CreatedDoorDTO = await responseContent.ReadAsAsync<DoorDto>();
                Models.Door CreatedDoor = VML.Mapper.Map<Models.Door>(CreatedDoorDTO);
                CurrentDoor = AddDoorToList(CreatedDoor);
                AfterDoorCreated?.Invoke();
                SendCreatedDoorProjectCodes(CreatedDoor);
                return true;
            }
            else
            {
                Logger.ServerResponseError(response,"CreateDoor");
                return false;
            }
        }

        /// <summary>
        /// Registers project code details for Building, Floor and DoorId, each only when non-empty;
        /// a door with none of them sends nothing.
        /// </summary>
        void SendCreatedDoorProjectCodes(Models.Door door)
        {
            
            if (!string.IsNullOrEmpty(door.Building))
            {
                VML.ProjectCodeViewModel.CreateProjectCodeDetail("Building", door.Building);
            }

            if (!string.IsNullOrEmpty(door.Floor))
            {
                VML.ProjectCodeViewModel.CreateProjectCodeDetail("Floor", door.Floor);
            }
            if (!string.IsNullOrEmpty(door.DoorId))
            {
                VML.ProjectCodeViewModel.CreateProjectCodeDetail("DoorId", door.DoorId);
            }
        }

        /// <summary>
        /// Adds the door unless one with the same Id is already in Doors, and returns the instance
        /// that ends up in the list, so callers always hold the grid's own object.
        /// </summary>
        private Models.Door AddDoorToList(Models.Door door)
        {
            lock (doorFunctionLock)
            {
                var existingDoor = Doors.FirstOrDefault(d => d.Id.Equals(door.Id));
                if (existingDoor == null)
                {
                    Doors.Add(door);
                    return door;
                }
                else
                {
                    return existingDoor;
                }
            }
        }

        /// <summary>
        /// Clears DoorBundle on every door that carries the named package.
        /// </summary>
        public void RemoveDoorPackage(string packageName)
        {
            foreach (var door in Doors.Where(d => packageName.Equals(d.DoorBundle)))
            {
                door.DoorBundle = string.Empty;
            }
        }

        /// <summary>
        /// POSTs the selected doors to projects/{id}/doors/copy, and the copies are not added here;
        /// with no selection a message is shown and true is returned.
        /// </summary>
        public async Task<bool> CopyDoor()
        {
            if (VML.DoorViewModel.SelectedDoors != null)
            {
                var url = $"projects/{VML.ProjectViewModel.CurrentProject.Id}/doors/copy";
                ObservableCollection<DoorDto> doorDTO = VML.Mapper.Map<ObservableCollection<DoorDto>>(VML.DoorViewModel.SelectedDoors);

                HttpResponseMessage response = await VML.Client.PostAsJsonAsync(url, doorDTO);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    Logger.ServerResponseError(response,"CopyDoor");
                    return false;
                }
            }
            else
            {
                MessageBox.Show(AppStrings.DoorCopyErrorMessageHeader, AppStrings.DoorCopyErrorMessageContent, MessageBoxButton.OK);
            }
            return true;
        }

        /// <summary>
        /// Keeps a door when its H1 content is null or contains "OPD"; an empty string fails the
        /// check, since it does not contain that text.
        /// </summary>
        private bool CustomFilter(object item)
        {
            Models.Door door = item as Models.Door;
            return (door.H1.Content == null || door.H1.Content.Contains("OPD"));
        }

        /// <summary>
        /// Classifies a field by the project door structure: a matching entry flagged as hardware
        /// package wins over a door package flag, and a name in neither group is GENERAL.
        /// </summary>
        public PackageFieldType GetFiledType(string FieldName)
        {
            if (VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Contains(s => s.FieldName.Equals(FieldName) && s.IsHardwarePackage))
            {
                return PackageFieldType.HARDWAREPACKAGE;
            }
            else if (VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Contains(s => s.FieldName.Equals(FieldName) && s.IsDoorPackage))
            {
                return PackageFieldType.DOORPACKAGE;
            }
            else
            {
                return PackageFieldType.GENERAL;
            }
        }

        /// <summary>
        /// POSTs the selected doors to project/{id}/doors, and local rows are not removed here;
        /// true is returned when nothing is selected or the server accepts.
        /// </summary>
        public async Task<bool> DeleteDoors()
        {
            var doors = VML.DoorViewModel.SelectedDoors;
            if (doors != null)
            {
                ObservableCollection<DoorDto> doorsDTO = VML.Mapper.Map<ObservableCollection<DoorDto>>(doors);
                string url = "project/" + VML.ProjectViewModel.CurrentProject.Id + "/doors";
                HttpResponseMessage response = await VML.Client.PostAsJsonAsync(url, doorsDTO);
                if (!response.IsSuccessStatusCode)
                {
                    Logger.ServerResponseError(response,"DeleteDoors");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes a value edited in the pivot view back to CurrentDoor. The header is a property
        /// name, or property.sub for a hardware field. EditingField is set to it, and SaveUpdates
        /// is on while the door changes, so the door's change events save it like a grid edit.
        /// </summary>
        public async Task<bool> SetValuesFromDoorPivot(DoorPivotField currentDoorPivotField)
        {
            var field = currentDoorPivotField.FieldHeader;
            string content = string.Empty;
            VML.DoorViewModel.EditingField = field;
            string property = string.Empty;
            string subProp = string.Empty;
            // Example: "H1.Surf" gives property H1 and subProp Surf, while "Floor" gives property
            // Floor and an empty subProp.
            string[] data = field.Split(new Char[] { '.' });
            if (data.Length==2)
            {
                property=data[0];
                subProp=data[1];
            }
            else
            {
                property = field;
            }
            
            var door = VML.DoorViewModel.CurrentDoor;
            VML.DoorViewModel.SaveUpdates = true;
            Type ty = door.GetType(); // get the type of the object
            var propValue = ty.GetProperty(property).GetValue(door); // Here you get the actual property value, either class instance, value or null.
            if (propValue != null)
            {
                // Surf on a hardware field is set only when it differs, so an unchanged value
                // raises no save.
                if (typeof(Hardware).Equals(propValue.GetType()) && subProp == "Surf")
                {
                    content = ((Hardware)ty.GetProperty(property).GetValue(door)).Surf;
                    if (content != currentDoorPivotField.Content)
                    {
                        ((Hardware)ty.GetProperty(property).GetValue(door)).Surf = currentDoorPivotField.Content;
                    }
                }
                else if (typeof(Hardware).Equals(propValue.GetType()))
                {
                    var existingContent = ((Hardware)ty.GetProperty(property).GetValue(door)).Content;
                    content = existingContent;
                    var exisitingQty = ((Hardware)ty.GetProperty(property).GetValue(door)).Qty;
                    // Qty is set before Content, so that the Content change handlers see the new
                    // quantity; the quantity is sent under its own field.
                    if (exisitingQty != currentDoorPivotField.Qty)
                    {
                        VML.DoorViewModel.EditingField = property + ".Qty";
                        ((Hardware)ty.GetProperty(property).GetValue(door)).Qty = currentDoorPivotField.Qty;
                        VML.DoorViewModel.EditingField = field;
                    }
                    if (existingContent != currentDoorPivotField.Content)
                    {
                        ((Hardware)ty.GetProperty(property).GetValue(door)).Content = currentDoorPivotField.Content;
                    }
                }
                else if (typeof(DoorField).Equals(propValue.GetType()))
                {
                    // Field and room type contents follow the same rule: they are written only
                    // when the text differs from what the door holds.
                    var existingContent = ((DoorField)ty.GetProperty(property).GetValue(door)).Content;
                    content = existingContent;
                    if (existingContent != currentDoorPivotField.Content)
                    {
                        ((DoorField)ty.GetProperty(property).GetValue(door)).Content = currentDoorPivotField.Content;
                    }
                }
                else if (typeof(RoomType).Equals(propValue.GetType()))
                {
                    var existingContent = ((RoomType)ty.GetProperty(property).GetValue(door)).Content;
                    content = existingContent;
                    if (existingContent != currentDoorPivotField.Content)
                    {
                        ((RoomType)ty.GetProperty(property).GetValue(door)).Content = currentDoorPivotField.Content;
                    }
                }
                else
                {
                    // Any other property is set directly. An int? target parses the text, so "3"
                    // becomes 3 and empty text becomes null; other targets take the text as it is.
                    // This branch writes the value even when it is unchanged.
                    content = currentDoorPivotField.Content;

                    var propertyInfo = ty.GetProperty(property);
                    object valueObj = null;
                    if (propertyInfo.PropertyType == typeof(int?))
                    {
                        if (!string.IsNullOrEmpty(currentDoorPivotField.Content))
                        {
                            valueObj = int.Parse(currentDoorPivotField.Content);
                        }
                    }
                    else
                    {
                        valueObj = currentDoorPivotField.Content;
                    }
                    propertyInfo.SetValue(door, valueObj);
                }
                if (!string.IsNullOrEmpty(content))
                {
                    VML.ProjectCodeViewModel.CreateProjectCodeFromDoorPivotView(content, field);
                }
            }

            // SaveUpdates is turned off again, and the method always returns true.
            VML.DoorViewModel.SaveUpdates = false;
            return true;
        }

        /// <summary>
        /// Builds grid columns from the project door structure in ColumnOrder. The attached
        /// documents field gets an image column. Every other field gets a text column bound to its
        /// field name that writes back when the cell loses focus and shows null as empty. Each
        /// column is tagged with its package type from GetFiledType.
        /// </summary>
        public List<DataGridColumn> ResetScreen()
        {
            var columns = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;
            var orderedColumns = columns?.OrderBy(structure => structure.ColumnOrder);

            var tmpColumns = new List<DataGridColumn>();
            foreach (var column in orderedColumns)
            {
                DataGridColumn tmpCol;
                if (column.FieldName.Equals("AttachedProjectDocumentList"))
                {
                    tmpCol = VML.DoorViewModel.SetAttachedProjectDocumentColumn(column);

                }
                else
                {
                    tmpCol = new DataGridTextColumn()
                    {
                        Header = column.Header,
                        Binding = new Binding(column.FieldName)
                        {
                            TargetNullValue = "",
                            UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
                        },
                        SortMemberPath = column.FieldName,
                        IsReadOnly = column.ReadOnly,
                        Width = column.DefaultWidth
                    };
                }
               
                DataGridTag.SetTag(tmpCol, VML.DoorViewModel.GetFiledType(column.FieldName));
                tmpColumns.Add(tmpCol);
            }

            return tmpColumns;
        }
        
        /// <summary>
        /// Image column whose source comes from ProjectDocumentIconConverter applied to the door's
        /// AttachedProjectDocumentList; the binding falls back to null, and user sorting is off.
        /// </summary>
        public DataGridTemplateColumn SetAttachedProjectDocumentColumn(DoorTemplateStructure doorTemplateStructure)
        {
            ProjectDocumentIconConverter projectDocumentIconConverter = new ProjectDocumentIconConverter();
            DataGridTemplateColumn doorTemplateColumn = new DataGridTemplateColumn()
            {
                Header = doorTemplateStructure.Header,
                SortMemberPath = doorTemplateStructure.FieldName,
                IsReadOnly = doorTemplateStructure.ReadOnly,
                CanUserSort = false
            };

            FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
            Binding listBinding = new Binding("AttachedProjectDocumentList")
            {
                FallbackValue = null,
                Converter = projectDocumentIconConverter
            };
            imageFactory.SetValue(Image.SourceProperty, listBinding);
            DataTemplate dt = new DataTemplate();
            dt.VisualTree = imageFactory;
            doorTemplateColumn.CellTemplate = dt;
            DataGridTag.SetTag(doorTemplateColumn, VML.DoorViewModel.GetFiledType("AttachedProjectDocumentList"));
            return doorTemplateColumn;
        }

        /// <summary>
        /// Clears the edited field of CurrentDoor. For DoorBundle or HB, the package name and all
        /// of that package's fields are cleared and sent together. Otherwise the field is set to
        /// null with SaveUpdates on, so the door's change handler saves it.
        /// </summary>
        public void DeletePropertyContent()
        {
            if (EditingField.Equals("DoorBundle"))
            {
                DeleteDoorPackageValues();
            }
            else if (EditingField.Equals("HB"))
            {
                DeleteHardwarePackageValues();
            }
            else
            {
                SaveUpdates = true;
                ObjectUtil.SetValue(CurrentDoor, EditingField, null);
                SaveUpdates = false;

            }
        }
        /// <summary>
        /// Multi-door form of DeletePropertyContent over SelectedDoors, making each door current in
        /// turn so the handlers and the queue act on it.
        /// </summary>
        public void DeletePropertySingleAndMultipleContent()
        {
            if (EditingField.Equals("DoorBundle"))
            {
                foreach (var door in SelectedDoors)
                {
                    CurrentDoor = door;
                    DeleteDoorPackageValues();
                }
            }
            else if (EditingField.Equals("HB"))
            {
                foreach (var door in SelectedDoors)
                {
                    CurrentDoor = door;
                    DeleteHardwarePackageValues();
                }
            }
            else
            {
                // With no matching structure entry both package checks are false, so the field is
                // cleared on every selected door.
                var fieldsStucture = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(f => f.FieldName.Equals(EditingField));
                bool isHardwarePackageField = IsHardwarePackageField(fieldsStucture);
                bool isDoorPackageField = IsDoorPackageField(fieldsStucture);
                int selectedDoorsCount = SelectedDoors.Count;
                SaveUpdates = true;

                foreach (var door in SelectedDoors)
                {
                    CurrentDoor = door;

                    // With more than one door, a door keeps a field that belongs to its own
                    // package: hardware fields stay on doors with HB, and door package fields stay
                    // on doors with DoorBundle. A single selected door is cleared regardless.
                    if (selectedDoorsCount > 1)
                    {
                        if (isHardwarePackageField && !string.IsNullOrEmpty(CurrentDoor.HB))
                        {
                            continue;
                        }
                        else if (!isHardwarePackageField && isDoorPackageField && !string.IsNullOrEmpty(CurrentDoor.DoorBundle))
                        {
                            continue;
                        }
                    }
                    ObjectUtil.SetValue(CurrentDoor, EditingField, null);
                }

                SaveUpdates = false;

            }
        }

        private bool IsHardwarePackageField(DoorTemplateStructure fieldsStucture)
        {
            return fieldsStucture != null && fieldsStucture.IsHardwarePackage;

        }

        private  bool IsDoorPackageField(DoorTemplateStructure fieldsStucture)
        {
            return fieldsStucture != null && fieldsStucture.IsDoorPackage;

        }

        private void DeleteHardwarePackageValues()
        {
            List<DoorTemplateStructure> hardwarePackageFields = VML.HardwareBundleViewModel.HardwarePackageFields;
            DeletePackageValues("HB", hardwarePackageFields);
        }
        private void DeleteDoorPackageValues()
        {
            List<DoorTemplateStructure> doorPackageFields = VML.DoorPackageViewModel.doorPackageFields;
            DeletePackageValues("DoorBundle", doorPackageFields);
        }

        /// <summary>
        /// Clears the package name field and each package field on CurrentDoor, queuing a null for
        /// each, and sends them in one request. For example, HB with 5 hardware fields sends 6
        /// entries. The queue is cleared afterwards.
        /// </summary>
        private void DeletePackageValues(string packageFieldName, List<DoorTemplateStructure> packageFields)
        {
            ObjectUtil.SetValue(CurrentDoor, packageFieldName, null);
            DoorUpdates.Add(new DoorValueDto(typeof(object))
            {
                FieldName = packageFieldName,
                Value = null
            });
            foreach (var field in packageFields)
            {
                ObjectUtil.SetValue(CurrentDoor, field.FieldName, null);
                DoorUpdates.Add(new DoorValueDto(typeof(object))
                {
                    FieldName = field.FieldName,
                    Value = null
                });
            }

            SendUpdateInfo(CurrentDoor);
            DoorUpdates.Clear();
        }

        /// <summary>
        /// Same clearing for a given door, but with a local list instead of DoorUpdates, so several
        /// calls can run at once for different doors without sharing entries; the request is
        /// awaited.
        /// </summary>
        private async Task DeleteHardwarePackageValuesAsync(Models.Door door)
        {
            List<DoorTemplateStructure> hardwarePackageFields = VML.HardwareBundleViewModel.HardwarePackageFields;
            var doorUpdates = new List<DoorValueDto>();
            ObjectUtil.SetValue(door, "HB", null);
            doorUpdates.Add(new DoorValueDto(typeof(object))
             {
                FieldName = "HB",
                Value = null
            });
            foreach (var field in hardwarePackageFields)
            {
                ObjectUtil.SetValue(door, field.FieldName, null);
                doorUpdates.Add(new DoorValueDto(typeof(object))
                {
                    FieldName = field.FieldName,
                    Value = null
                });
            }

            await SendAndWaitForUpdateRequest(door.Id, doorUpdates);
        }

        public bool IsGridInEditMode
        {
            get
            {
                return _isGridInEditMode;
            }
            set
            {
                if (value != _isGridInEditMode)
                {
                    _isGridInEditMode = value;
                    OnPropertyChanged("IsGridInEditMode");
                }
            }
        }
        private bool _isGridInEditMode;

        /// <summary>
        /// Replacing the collection raises Doors and sets DoorCount from the new collection; this
        /// setter does not track later adds and removes.
        /// </summary>
        public ObservableDoorCollection Doors
        {
            get
            {
                return _doors;
            }
            set
            {
                if (this._doors != value)
                {
                    this._doors = value;
                    OnPropertyChanged("Doors");
                    DoorCount = _doors.Count;
                    
                }
            }
        }
        private ObservableDoorCollection _doors;

        public DataGridCellInfo CurrentCell
        {
            get
            {
                return _currentCell;
            }
            set
            {
                if (_currentCell != value)
                {
                    _currentCell = value;
                    OnPropertyChanged("CurrentCell");
                }
            }
        }
        private DataGridCellInfo _currentCell;

        public CollectionView DoorsView
        {
            get
            {
                return _doorsView;
            }
            set
            {
                if (_doorsView != value)
                {
                    _doorsView = value;
                    OnPropertyChanged("DoorsView");
                }
            }
        }
        private CollectionView _doorsView;

        /// <summary>
        /// Save paths act on this door, and methods that loop over several doors assign it per door
        /// before editing.
        /// </summary>
        public Door CurrentDoor
        {
            get
            {
                return _currentDoor;
            }
            set
            {
                if (_currentDoor != value)
                {
                    _currentDoor = value;
                    OnPropertyChanged("CurrentDoor");
                }
            }
        }

        private Models.Door _currentDoor;
        public Door NewDoor
        {
            get
            {
                return _newDoor;
            }
            set
            {
                if (_newDoor != value)
                {
                    _newDoor = value;
                    OnPropertyChanged("NewDoor");
                }
            }
        }

        private Models.Door _newDoor;

        public ObservableCollection<Door> SelectedDoors
        {
            get { return _SelectedDoors; }
            set
            {
                if (_SelectedDoors != value)
                {
                    _SelectedDoors = value;
                    OnPropertyChanged("SelectedDoors");
                }
            }
        }
        private ObservableCollection<Door> _SelectedDoors;


        public String LastUpdateTime
        {
            get { return (_lastUpdatedTime); }
            set
            {
                if (_lastUpdatedTime != value)
                {
                    _lastUpdatedTime = value;
                    OnPropertyChanged("LastUpdateTime");
                }
            }
        }
        private string _lastUpdatedTime;

        /// <summary>
        /// Raises EditingFieldChanged with the old and new field names when there is a subscriber.
        /// </summary>
        public void OnEditingFieldChanged(string oldValue, string newValue)
        {
            if (EditingFieldChanged != null)
            {
                EditingFieldChanged(oldValue, newValue);
            }
        }

        /// <summary>
        /// Every assignment raises both notifications, even when the name is unchanged, and passes
        /// the previous name as the old value.
        /// </summary>
        public string EditingField
        {
            get => _editingField;
            set
            {
                var old = _editingField;
                _editingField = value;
                OnPropertyChanged("EditingField");
                OnEditingFieldChanged(old, value);
            }
        }

        /// <summary>
        /// Package type of EditingField, which UpdateDoor switches on; change is raised on every
        /// set.
        /// </summary>
        public PackageFieldType EditingFieldType
        {
            get 
            { 
                return _editingFieldType; 
            }
            set 
            { 
                _editingFieldType = value;
                OnPropertyChanged("EditingFieldType");
            }
        }

        private string _editingField;
        private PackageFieldType _editingFieldType;

        public event ValueChangedEventHandler EditingFieldChanged;

        /// <summary>
        /// Replaces all subscribers with the given handler rather than adding one.
        /// </summary>
        public void SetEditingFieldChangedEvent(ValueChangedEventHandler newEvent)
        {
            EditingFieldChanged = newEvent;
        }

        public List<MBFilters> DoorFiltersCache
        {
            get { return _doorFilters; }
            set
            {
                _doorFilters = value;
                OnPropertyChanged("DoorFiltersCache");
            }
        }

        public List<Filter> FiltersCacheForFlyout
        {
            get { return _filtersForFlyout; }
            set
            {
                _filtersForFlyout = value;
                OnPropertyChanged("FiltersCacheForFlyout");
            }
        }

        /// <summary>
        /// Snapshots the grid's column filters and the flyout's filters into new lists, so clearing
        /// the live lists later leaves the cache intact; a null live list leaves the old cache as
        /// it was.
        /// </summary>
        public void CacheFilters()
        {
            if (VML.DoorPage.DoorsGrid.MBColumnFilters != null)
            {
                DoorFiltersCache = new List<MBFilters>(VML.DoorPage.DoorsGrid.MBColumnFilters);
            }
            if (VML.FilterViewModel.DoorGridFilters != null)
            {
                FiltersCacheForFlyout= new List<Filter>(VML.FilterViewModel.DoorGridFilters);
            }
        }

        /// <summary>
        /// Clears the live column and flyout filters and refills them from the caches. It then
        /// reapplies the grid filters and refreshes the flyout's filter count. The same filter
        /// objects are reused, not copied.
        /// </summary>
        public void ResetFromCachedFilters()
        {
            VML.DoorPage.DoorsGrid.MBColumnFilters?.Clear();
            VML.FilterViewModel.DoorGridFilters?.Clear();
            if (DoorFiltersCache != null)
            {
                foreach (var columnfilter in DoorFiltersCache)
                {
                    VML.DoorPage.DoorsGrid.MBColumnFilters.Add(columnfilter);
                }
            }
            if (FiltersCacheForFlyout != null)
            {
                foreach (var customfilter in FiltersCacheForFlyout)
                {
                    VML.FilterViewModel.DoorGridFilters.Add(customfilter);
                }
            }
            VML.DoorPage.DoorsGrid.ApplyFilters();
            VML.FilterViewModel.DoorGridFilter.SetFilterCount();
        }

        private bool _fromDoor;
        public bool FromDoor
        {
            get { return _fromDoor; }
            set
            {
                _fromDoor = value;
                OnPropertyChanged("FromDoor");
            }
        }

        private int _startIndex;
        public int StartIndex
        {
            get { return _startIndex; }
            set
            {
                if (_startIndex != value)
                {
                    _startIndex = value;
                    OnPropertyChanged("StartIndex");
                }
            }
        }

        private bool _grouped;
        public bool Grouped
        {
            get { return _grouped; }
            set
            {
                _grouped = value;
                OnPropertyChanged("Grouped");
            }
        }

        private bool _qtyHidden;
        public bool QtyHidden
        {
            get { return _qtyHidden; }
            set
            {
                _qtyHidden = value;
                OnPropertyChanged("QtyHidden");
            }
        }

        private int _doorCount;
        public int DoorCount
        {
            get
            {
                return _doorCount;
            }
            set
            {
                _doorCount = value;
                OnPropertyChanged(nameof(DoorCount));
            }
        }

        /// <summary>
        /// Sends one POST that links every selected project document to every selected door, by
        /// door Id.
        /// </summary>
        public async Task<bool> AttachProjectDocuments()
        {
            var doors = VML.DoorViewModel.SelectedDoors;
            var projectDocuments = VML.DoorProjectDocumentFlyoutViewModel.SelectedProjectDocumentCollection;
            var doorIds = doors.Select(x => x.Id);
            ProjectDocumentRequestDto projectDocumentRequestDto = new ProjectDocumentRequestDto
            {
                SelectedDoorIds = doorIds.ToList(),
                SelectedProjectDocuments = VML.Mapper.Map<List<DoorProjectDocumentDto>>(projectDocuments)
            };
           
            var url = $"projects/{VML.ProjectViewModel.CurrentProject.Id}/doors/projectdocuments";
            var httpResponseMessage = await VML.Client.PostAsJsonAsync(url, projectDocumentRequestDto);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(httpResponseMessage, "AttachProjectDocuments");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlinks the selected project documents from CurrentDoor only, POSTing door Id, document
        /// Ids and project Id to doors/projectdocuments.
        /// </summary>
        public async Task<bool> DetachProjectDocuments()
        {
            var doorProjectDocumentRequestModel = new DoorProjectDocumentRequestModel
            {
                DoorId = VML.DoorViewModel.CurrentDoor.Id,
                ProjectDocumentIds = VML.DoorProjectDocumentFlyoutViewModel.SelectedProjectDocumentCollection
                                    .ToList().Select(x => x.ProjectDocumentId).ToList(),
                ProjectId = VML.ProjectViewModel.CurrentProject.Id
            };
            var doorProjectDocumentRequestDto = VML.Mapper.Map<DoorProjectDocumentRequestDto>(doorProjectDocumentRequestModel);
            var url = "doors/projectdocuments";
            var httpResponseMessage = await VML.Client.PostAsJsonAsync(url, doorProjectDocumentRequestModel);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return true;
            }

            Logger.ServerResponseError(httpResponseMessage, "DetachProjectDocuments");
            return false;
        }

        /// <summary>
        /// Takes the parked door and clears the field before replacing, so the same door is applied
        /// only once.
        /// </summary>
        public void ApplyLastDoorChange()
        {
            if (LastDoorChange != null)
            {
                var temp = LastDoorChange;
                LastDoorChange = null;
                Doors.ReplaceItem((d => d.Id.Equals(temp.Id)), temp);
            }
        }

        /// <summary>
        /// Flips QtyHidden and applies the new state to every grid column.
        /// </summary>
        public void HideUnhideQtyFields()
        {
            var grid = VML.DoorPage.DoorsGrid;
            QtyHidden = !QtyHidden;
            foreach (var column in grid.Columns)
            {
                HideUnhideColumn(column);
            }
        }

        /// <summary>
        /// A column is matched to the door structure by its SortMemberPath. Only HardwareProperty
        /// fields switch between Hidden and Visible; other columns, and columns without a match,
        /// are left as they are.
        /// </summary>
        private void HideUnhideColumn(DataGridColumn column)
        {
            string fieldName = column.SortMemberPath;
            var field = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(f => f.FieldName.Equals(fieldName));
            if (field != null)
            {
                if (field.FieldType == Models.DoorFieldType.HardwareProperty)
                {
                    column.Visibility = QtyHidden ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs only when the grid has no validation errors. A loader entry, named from the class
        /// name, the caller's name and "-1", is shown while the grid's sort descriptions are
        /// cleared, then removed.
        /// </summary>
        public void ResetSorting()
        {
            if (!VML.DoorViewModel.DoorViewHasErrors())
            {
                string name = this.GetType().Name + "-(" + CommonHelper.GetCallerName("ResetSorting") + ")" + "-1";

                VML.LoaderViewModel.Add(name, SydeBex.Wpf.Models.ActivityType.Loading, string.Empty,
                    SydeBex.Wpf.Models.ActivitySeverity.High);

                VML.DoorPage.DoorsGrid.MBSortDescription?.Clear();

                VML.LoaderViewModel.Remove(name);
            }
        }

        /// <summary>
        /// Sets LR to "V" on the selected doors that do not already have it. Each door is made
        /// current and its LR is sent on its own.
        /// </summary>
        public void SetDoorsAsLeftSided()
        {
            if (SelectedDoors != null)
            {
                foreach (var door in SelectedDoors)
                {
                    if (!string.IsNullOrWhiteSpace(door.LR) && door.LR.Equals("V"))
                    {
                        continue;
                    }
                    door.LR = "V";
                    SaveUpdates = true;
                    CurrentDoor = door;
                    // Each door gets its own single-field request for LR.
                    SendDoorUpdate(door.Id, "LR", door.LR);
                    SaveUpdates = false;
                }
            }
        }

        /// <summary>
        /// Mirror of SetDoorsAsLeftSided with "H": doors already set to "H" are skipped, and the
        /// others are set to "H", made current and sent one field each.
        /// </summary>
        public void SetDoorsAsRightSided()
        {
            if (SelectedDoors != null)
            {
                foreach (var door in SelectedDoors)
                {
                    if (!string.IsNullOrWhiteSpace(door.LR) && door.LR.Equals("H"))
                    {
                        continue;
                    }
                    door.LR = "H";
                    SaveUpdates = true;
                    CurrentDoor = door;
                    SendDoorUpdate(door.Id, "LR", door.LR);
                    SaveUpdates = false;
                }
            }
        }


        /// <summary>
        /// Role ids "1" and "3" may edit. Any other role, or a user not in the project's user list,
        /// makes every column read-only. With no logged-in user, columns stay editable.
        /// </summary>
        public bool GetSetAreAllColumnsReadOnly()
        {
            // Each path both sets AreAllColumnsReadOnly, which also flips
            // AreNotAllColumnsReadOnly, and returns the same value.
            if (VML.UserViewModel != null && VML.UserViewModel.LoggedInUser != null)
            {
                string currentUserId = VML.UserViewModel.LoggedInUser.Id;
                var userInProject = VML.ProjectViewModel.CurrentProject.UsersInProject.FirstOrDefault(u => u.Id.Equals(currentUserId));
                if (userInProject?.RoleId == "1" || userInProject?.RoleId == "3")
                {
                    AreAllColumnsReadOnly = false;
                    return false;
                }
                else
                {
                    AreAllColumnsReadOnly = true;
                    return true;
                }

            }

            AreAllColumnsReadOnly = false;
            return false;
        }

        /// <summary>
        /// Both overloads always return false, whatever the column.
        /// </summary>
        public bool GetIsColumnReadOnly(DoorTemplateStructure columnTemplate)
        {
            return false;
        }

        public bool GetIsColumnReadOnly(DataGridColumn column)
        {
            return false;
        }

        /// <summary>
        /// Delegates to the door page, which owns the grid.
        /// </summary>
        public void RerenderDoorsGrid()
        {
            VML.DoorPage.RerenderDoorsGrid();
        }

        // Method to call SearchFlyout from Door from where SearchFlyout call was initiated

        public void SearchOnDoors()
        {
            if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
            {
                // Opens the search flyout only when there is something to search: on the door
                // page, an editing field and grid items; on the hardware collection page, a
                // selected column header and grid items. Other pages do nothing.
                if (VML.DoorViewModel.EditingField != null && VML.DoorPage.DoorsGrid.Items != null)
                {
                    SearchFlyout searchFlyout = new SearchFlyout();
                    VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(searchFlyout, AppStrings.Search_Box_Help_Text);
                }
            }
            else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.HardwareCollectionPage)
            {
                if (VML.HardwareCollectionsViewModel.SelectedColumnHeader != null && VML.HardwareCollectionPage.HardwareCollectionGrid.Items != null)
                {
                    HardwareCollectionSearchFlyout HardwareCollectionSearchFlyout = new HardwareCollectionSearchFlyout();
                    VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(HardwareCollectionSearchFlyout, AppStrings.Search_Box_Help_Text);
                }
            }
        }
        /// <summary>
        /// PUTs the updates as JSON to projects/{id}/doors/bulk; unlike BatchUpdateDoors, this uses
        /// the JSON formatter rather than VML.GetStringContent, on a different route.
        /// </summary>
        public async Task<bool> BatchUpdateDoorValues(IEnumerable<DoorUpdateDto> updateInfo)
        {
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            HttpResponseMessage responseMessage= await VML.Client.PutAsJsonAsync<IEnumerable<DoorUpdateDto>>("projects/" + projectId + "/doors/bulk", updateInfo);
            ProjectActionSuccessful = responseMessage.IsSuccessStatusCode;
            if (!responseMessage.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(responseMessage,"BatchUpdateDoorValues");
            }
            return ProjectActionSuccessful;
        }
    }
}
