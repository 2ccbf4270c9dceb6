/*
 * Manages the door statuses of the current project. It loads, creates, bulk-updates and deletes
 * them through the REST endpoint projects/{id}/doorStatus, and it applies or clears a status on
 * the doors selected in VML.DoorViewModel. DoorStatusList is the local copy. SelectedStatus is the
 * item that creation, deletion and door updates act on, so it must be set before those calls.
 * VML.Mapper converts between server DTOs and DoorStatus. The Colors collection, filled from a
 * JSON resource when the object is built, supplies the colour choices.
 */
using AutoMapper;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Windows.Media;
using GalroVik.API.Dto.Door;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    /// <summary>
    /// Class to handle Status for Doors
    /// </summary>
    public class DoorStatusViewModel : BaseViewModel
    {
        public DoorStatusViewModel()
        {
            // The JSON resource is deserialized into the nested Color type declared below, because
            // inside this class the nested name takes precedence over System.Windows.Media.Color.
            var jsonColorList = Wpf.Properties.Resources.ColorsList;
            Colors = JsonConvert.DeserializeObject<ObservableCollection<Color>>(jsonColorList);
        }

        #region ** Properties **
        private ObservableCollection<Color> _colors;
        private ObservableCollection<DoorStatus> _doorStatusList;
        private DoorStatus _selectedStatus;
        private string _errorMessage;
        private bool _displayColors;

        /// <summary>
        /// Gets and sets the Colors property.
        /// </summary>
        public ObservableCollection<Color> Colors
        {
            get => _colors;
            // Setters in this class raise change notification on every assignment, even when the
            // value is unchanged.
            set
            {
                _colors = value;
                OnPropertyChanged(nameof(Colors));
            }
        }

        /// <summary>
        /// Gets and sets the the DoorStatusList property.
        /// </summary>
        public ObservableCollection<DoorStatus> DoorStatusList
        {
            get => _doorStatusList;
            set
            {
                _doorStatusList = value;
                OnPropertyChanged(nameof(DoorStatusList));
            }
        }

        /// <summary>
        /// Gets and sets the the SelectedStatus property.
        /// </summary>
        public DoorStatus SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                _selectedStatus = value;
                OnPropertyChanged(nameof(SelectedStatus));
            }
        }

        /// <summary>
        /// Gets and sets the ErrorMessage property.
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Gets and sets the DisplayColors property.
        /// </summary>
        public bool DisplayColors
        {
            get => _displayColors;
            set
            {
                _displayColors = value;
                OnPropertyChanged(nameof(DisplayColors));
            }
        }
        #endregion


        /// <summary>
        /// Replaces DoorStatusList with the project's statuses; on a non-success response it
        /// returns false without logging and leaves the list as it was.
        /// </summary>
        public async Task<bool> LoadStatusFields()
        {
            HttpClient client = VML.Client;
            var proj = VML.ProjectViewModel.CurrentProject;
            var projectId = proj.Id;
            var response = await client.GetAsync($"projects/{projectId}/doorStatus");

            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadAsAsync<ObservableCollection<DoorStatusDto>>();
                DoorStatusList = VML.Mapper.Map<ObservableCollection<DoorStatus>>(data);
                return true;
            }
            return false;
        }

        public async Task<bool> CreateDoorStatus()
        {

            HttpClient client = VML.Client;
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            // ProjectId is stamped onto the selected status before mapping, so the posted DTO
            // carries it.
            SelectedStatus.ProjectId = projectId;
            var dtData = VML.Mapper.Map<DoorStatusDto>(SelectedStatus);
            var response = await client.PostAsJsonAsync($"projects/{projectId}/doorStatus", dtData);

            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadAsAsync<DoorStatusDto>();
                // SelectedStatus becomes the object mapped from the server response rather than
                // the edited one, and that object is what gets appended to the list.
                SelectedStatus = VML.Mapper.Map<DoorStatus>(data);
                DoorStatusList.Add(SelectedStatus);
                return true;
            }
            Logger.ServerResponseError(response, nameof(CreateDoorStatus));
            return false;
        }

        /// <summary>
        /// Validate whether the values are empty and the Status does not exist yet
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ValidateAndCreateDoorStatus()
        {
            // The duplicate test compares Status exactly and case-sensitively, unlike
            // IsExistingStatus, and it runs before the empty-value test.
            var status = DoorStatusList.FirstOrDefault(s => s.Status.Equals(SelectedStatus.Status));
            if (status != null)
            {
                ErrorMessage = AppStrings.DoorStatusDuplicateErrorMessage;
                return false;
            }
            // Both Status and Description are required; ErrorMessage is set on each rejection and
            // is not cleared when creation later succeeds.
            if (string.IsNullOrEmpty(SelectedStatus.Status) || string.IsNullOrEmpty(SelectedStatus.Description))
            {
                ErrorMessage = AppStrings.DoorStatusInputValuesErrorMessage;
                return false;
            }
            
            return await CreateDoorStatus();
        }

        /// <summary>
        /// Case-insensitive name clash test that ignores the item being edited: with "Open" stored
        /// under Id "1", ("OPEN", "1") returns false while ("open", "2") returns true.
        /// </summary>
        public bool IsExistingStatus(string status, string currentItemId)
        {
            // lower case status
            status = status.ToLower();
            var existingStatus = DoorStatusList.FirstOrDefault(s => s.Status.ToLower().Equals(status));

            return existingStatus != null && !existingStatus.Id.Equals(currentItemId);
        }

        public async Task UpdateAllDoors()
        {

            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            var selectedDoors = VML.DoorViewModel.SelectedDoors;

            foreach (var door in selectedDoors)
            {
                // The status text is first copied onto each selected door locally; saving is left
                // to DoorViewModel.UpdateAllDoors, and a failure there only sets the project-level
                // error flag.
                door.Status = SelectedStatus.Status;
            }

            if (!await VML.DoorViewModel.UpdateAllDoors(selectedDoors))
                VML.ErrorViewModel.ProjectLevelError = true;
        }

        public async Task<bool> UpdateAllStatus()
        {
            HttpClient client = VML.Client;
            var projectId = VML.ProjectViewModel.CurrentProject.Id;
            var dtData = VML.Mapper.Map<ObservableCollection<DoorStatusDto>>(DoorStatusList);
            // The whole list is sent in one PUT, so the server receives every status and not only
            // the changed ones.
            var response = await client.PutAsJsonAsync($"projects/{projectId}/doorStatus", dtData);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            Logger.ServerResponseError(response,nameof(UpdateAllStatus));
            return false;
        }

        public void CleanDoorStatusData()
        {
            // Only the list contents are cleared; SelectedStatus keeps its value.
            DoorStatusList?.Clear();
        }

        public async Task<bool> RemoveDoorStatusFromProject()
        {
            // Check if status exists in a door already, if so, do not continue
            var isStatusInUse = VML.DoorViewModel.Doors.Any(x =>
                VML.DoorStatusViewModel.SelectedStatus.Status.Equals(x.Status));
            if (!isStatusInUse)
            {
                var response = await VML.Client
                    .DeleteAsync(
                        $"projects/{VML.ProjectViewModel.CurrentProject.Id}/doorStatus/{VML.DoorStatusViewModel.SelectedStatus.Id}");

                if (response.IsSuccessStatusCode)
                {
                    // Delete from the list after successfull delete
                    VML.DoorStatusViewModel.DoorStatusList.Remove(VML
                        .DoorStatusViewModel.DoorStatusList
                        .Where(x => x.Id.Equals(VML.DoorStatusViewModel.SelectedStatus.Id))
                        .FirstOrDefault());

                    if (VML.DoorStatusViewModel.DoorStatusList.Count > 0)
                    {
                        VML.DoorStatusViewModel.SelectedStatus =
                            VML.DoorStatusViewModel.DoorStatusList[0];
                    }
                    else
                    {
                        VML.DoorStatusViewModel.SelectedStatus = null;
                    }

                    return true;
                }

                Logger.ServerResponseError(response, nameof(RemoveDoorStatusFromProject));
            }
            return false;
        }

        public async Task RemoveStatusFromDoors()
        {
            // Copies the current selection into a list and passes it to DoorViewModel.UpdateDoors
            // with the property name "Status" and an empty value.
            var doors = VML.DoorViewModel.SelectedDoors.ToList();
            await VML.DoorViewModel.UpdateDoors(doors, "Status", string.Empty);
        }

        /// <summary>
        /// Colour choice read from the ColorsList resource, pairing a Name with a Value string.
        /// </summary>
        public class Color : BaseDTO
        {
            #region ** properties **

            private string _name;
            private string _value;

            /// <summary>
            /// Gets and sets the Name property.
            /// </summary>
            public string Name
            {
                get => _name;
                set
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }

            /// <summary>
            /// Gets and sets the Value property.
            /// </summary>
            public string Value
            {
                get => _value;
                set
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }

            #endregion
        }
    }
}
