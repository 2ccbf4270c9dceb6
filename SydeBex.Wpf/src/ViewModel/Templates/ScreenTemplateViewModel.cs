/*
 * Backs the screen templates window. It downloads screen templates from the templates/screen
 * endpoint, tracks the selected template with its detail rows, and applies, shares, unshares or
 * deletes templates through the API client held by VML. Selecting a template, either directly or
 * by replacing TemplatesList, reloads TemplateDetails, so bound detail views follow the selection.
 * Several methods read and write through VML.ScreenTemplateViewModel and VML.UserViewModel rather
 * than this instance. Failed requests are logged through Logger and reported as false or as names
 * in an error list.
 */
using AutoMapper;
using GalroVik.API.Dto.Screen;
using GalroVik.API.Dto.User;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Templates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;


namespace SydeBex.Wpf.ViewModel.Templates
{
    public class ScreenTemplateViewModel : BaseViewModel
    {
        private ObservableCollection<User> _selectedUsers;
        private CollectionView _sharedUsersCollectionView;
        private ObservableCollection<User> _sharedUsers;

        private CollectionView _templateListCollectionView;
        private ObservableCollection<ScreenTemplate> _templatesList;
        private ObservableCollection<ScreenDetail> _templateDetails;
        private ScreenTemplate _selectedTemplate;
        public bool IsFromScreenEditor;

        public ObservableCollection<User> SelectedUsers
        {
            get => _selectedUsers;
            set
            {
                if (_selectedUsers != value)
                {
                    _selectedUsers = value;
                    OnPropertyChanged(nameof(SelectedUsers));
                }
            }
        }

        public CollectionView SharedUsersCollectionView
        {
            get => _sharedUsersCollectionView;
            set
            {
                _sharedUsersCollectionView = value;
                OnPropertyChanged(nameof(SharedUsersCollectionView));
            }
        }

        public ObservableCollection<User> SharedUsers
        {
            get => _sharedUsers;
            set
            {
                if (_sharedUsers != value)
                {
                    _sharedUsers = value;
                    OnPropertyChanged(nameof(SharedUsers));
                }
            }
        }


        public CollectionView TemplateListCollectionView
        {
            get => _templateListCollectionView;
            set
            {
                _templateListCollectionView = value;
                OnPropertyChanged(nameof(TemplateListCollectionView));
            }
        }

        public ObservableCollection<ScreenTemplate> TemplatesList
        {
            get => _templatesList;
            set
            {
                _templatesList = value;
                OnPropertyChanged(nameof(TemplatesList));
                // A non-empty list selects its first item, which in turn reloads TemplateDetails.
                // An empty list leaves SelectedTemplate unchanged.
                if (_templatesList.Count > 0)
                {
                    SelectedTemplate = TemplatesList[0];
                }
            }
        }

        public ObservableCollection<ScreenDetail> TemplateDetails
        {
            get => _templateDetails;
            set
            {
                _templateDetails = value;
                OnPropertyChanged(nameof(TemplateDetails));
            }
        }

        public List<ScreenTemplate> SelectedTemplates { get; set; }

        public ScreenTemplate SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                _selectedTemplate = value;
                OnPropertyChanged(nameof(SelectedTemplate));
                // Details are reloaded on every assignment, including when the same template is
                // assigned again.
                LoadTemplateDetails();
            }
        }

        public void LoadTemplateDetails()
        {
            if (SelectedTemplate != null)
            {
                // Copies the template's rows into a new collection, so adding or removing rows in
                // TemplateDetails does not change SelectedTemplate.ScreenDetails.
                TemplateDetails = new ObservableCollection<ScreenDetail>(SelectedTemplate.ScreenDetails);
            } else
            {
                // With no selection the details become an empty collection rather than null, so
                // bindings always have a list.
                TemplateDetails = new ObservableCollection<ScreenDetail>();
            }
        }

        public async Task<bool> LoadTemplateInfoAsync()
        {
            HttpResponseMessage httpResponse = await VML.Client.GetAsync("templates/screen");

            if (httpResponse.IsSuccessStatusCode)
            {
                var screenTemplateDto = await httpResponse.Content.ReadAsAsync<IEnumerable<ScreenTemplateDto>>();
                var screenTemplateList = VML.Mapper.Map<IEnumerable<ScreenTemplate>>(screenTemplateDto);
                
                // Sorted by Name before the view is built, so assigning TemplatesList selects the
                // first template alphabetically.
                TemplatesList = new ObservableCollection<ScreenTemplate>(screenTemplateList.OrderBy(x => x.Name));
                // The default view is taken after TemplatesList is replaced, because each new
                // collection has its own default view.
                TemplateListCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(TemplatesList);
                
                return true;
            }

            // On failure the previous TemplatesList and its view stay in place.
            Logger.ServerResponseError(httpResponse, "LoadTemplateInfoAsync");

            return false;
        }

        public ScreenTemplatesWindow ScreenTemplateWindow {
            get;
            set;
        }

        public void ResetSelectedUsers()
        {
            // Clears the selection on the instance held by VML, which may differ from this one.
            VML.ScreenTemplateViewModel.SelectedUsers = null;
        }

        /// <summary>
        /// Adds the users selected in UserViewModel to each template in SelectedTemplates and saves
        /// changed templates. Returns the names of templates that needed no change, with one entry
        /// per selected user, and a name for each save the server rejected.
        /// </summary>
        public async Task<List<string>> AssignUsers()
        {
            string errorTemplateUser = null;
            List<string> errorTemplateList = new List<string>();

            foreach (var template in SelectedTemplates)
            {
                if (template.Users == null)
                {
                    template.Users = new List<TemplateUser>();
                }

                // Counts the selected users already assigned to this template before any are
                // added. For example, 3 selected users with 1 already present gives a count of 1.
                var matchingValues = VML.UserViewModel.SelectedUsers.Join(template.Users,
                    k => k.Id, p => p.UserId, (k, p) => new { k }).ToList();


                // Runs once per selected user, so the save or the no-change entry below repeats
                // for each user. In the example above the template is sent three times, and each
                // PUT carries every user added so far.
                foreach (var user in VML.UserViewModel.SelectedUsers)
                {
                    if (!template.Users.Any(x => x.UserId.Equals(user.Id)))
                    {
                        // A user is marked as owner when their Id equals the current project's
                        // UserId.
                        template.Users.Add(new TemplateUser { UserId = user.Id, Owner = VML.ProjectViewModel.CurrentProject.UserId.Equals(user.Id) });
                    }
                    // matchingValues is computed once per template, so this condition has the same
                    // result for every user in the loop. When all selected users were already
                    // assigned, nothing is saved.
                    if (matchingValues != null && matchingValues.Count != VML.UserViewModel.SelectedUsers.Count)
                    {
                        var screenTemplateDto = VML.Mapper.Map<ScreenTemplateDto>(template);
                        var response = await VML.Client.PutAsJsonAsync("templates/screen", screenTemplateDto);

                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsAsync<ScreenTemplateDto>();
                            var screenTemplate = VML.Mapper.Map<ScreenTemplate>(result);                          

                            if (screenTemplate != null)
                            {
                                // The server's copy replaces the local entry with the same Id, so
                                // the list reflects what was stored.
                                VML.ScreenTemplateViewModel.TemplatesList.ReplaceItem(e => e.Id.Equals(template.Id),
                                  screenTemplate);
                            }
                        }
                        else
                        {
                            Logger.ServerResponseError(response, nameof(AssignUsers));
                            errorTemplateList.Add(template.Name);
                        }
                    }
                    else
                    {
                        errorTemplateUser = template.Name;
                        errorTemplateList.Add(errorTemplateUser);
                    }
                }
            }
            return errorTemplateList;
        }

        public async Task<bool> RemoveScreenTemplate()
        {
            var httpResponse = await VML.Client.DeleteAsync($"templates/screen/{SelectedTemplate.Id}");

            if (httpResponse.IsSuccessStatusCode)
            {
                // SelectedTemplate still refers to the deleted template here, so its Id identifies
                // the item to drop; the selection moves only afterwards.
                TemplatesList.Remove(t => t.Id.Equals(SelectedTemplate.Id));

                if (TemplatesList.Count > 0)
                {
                    // Moves the selection to the first remaining template, or to null when none
                    // remain, which also reloads TemplateDetails.
                    SelectedTemplate = TemplatesList[0];
                } else
                {
                    SelectedTemplate = null;
                }

                return true;
            }

            Logger.ServerResponseError(httpResponse, "RemoveScreenTemplate");

            return false;
        }

        public async Task ApplyScreenTemplates()
        {
            // Screens are collected here and created together after the loop, so each
            // GetAllScreens call sees only screens already on the server, not the ones queued
            // here.
            var newScreens = new List<Screen>();
            foreach (var screenTemplate in SelectedTemplates)
            {
                Screen screen = new Screen
                {
                    Name = screenTemplate.Name,
                    ProjectId = VML.ProjectViewModel.CurrentProject.Id,
                    ScreenDetails = new ObservableCollection<ScreenDetail>(screenTemplate.ScreenDetails)
                };

                // Refreshes the project's screen list for every template, so the name check below
                // uses current data.
                await VML.ScreensViewModel.GetAllScreens();

                //Change name
                if (VML.ScreensViewModel.Screens.Contains(s => s.Name.Equals(screenTemplate.Name)))
                {
                    // A clashing name gets a single "_1" suffix; for example, an existing "Main"
                    // makes the new screen "Main_1". The suffixed name is not checked again.
                    screen.Name = screenTemplate.Name + "_1";
                }

                newScreens.Add(screen);
                // Template headers are copied onto the project's door structure and the project is
                // saved once per template, before any screen is created.
                await SetProjectHeaders(screen);
                await VML.ProjectViewModel.UpdateProjectWithValidations();
            }
            // All screens are created concurrently. An exception from any CreateScreen call
            // surfaces when Task.WhenAll is awaited.
            await Task.WhenAll(newScreens.Select(s => VML.ScreensViewModel.CreateScreen(s)));
        }

        private async Task SetProjectHeaders(Screen screen)
        {
            ICollection<DoorTemplateStructure> doorStructures = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;

            foreach (var fieldInScreenTemplate in screen.ScreenDetails)
            {
                // Only non-blank headers are copied; a blank one leaves the project's existing
                // header in place. Fields with no matching FieldName in the door structure are
                // skipped.
                if (!string.IsNullOrWhiteSpace(fieldInScreenTemplate.Header))
                {
                    var field = doorStructures.FirstOrDefault(s => s.FieldName == fieldInScreenTemplate.FieldName);

                    if (field != null)
                    {
                        field.Header = fieldInScreenTemplate.Header;
                    }
                }
            }
        }

        public async Task GetSharedUsers()
        {
            // Reads SelectedTemplate, so a template must be selected before this is called.
            var httpResponse = await VML.Client.GetAsync($"templates/screen/{SelectedTemplate.Id}/users");

            if (httpResponse.IsSuccessStatusCode)
            {
                var users = await httpResponse.Content.ReadAsAsync<ObservableCollection<UserDto>>();
                // The result is stored on the instance held by VML, and a new default view is
                // built for the new collection. On failure both keep their previous values.
                VML.ScreenTemplateViewModel.SharedUsers = VML.Mapper.Map<ObservableCollection<User>>(users);

                VML.ScreenTemplateViewModel.SharedUsersCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.ScreenTemplateViewModel.SharedUsers);
            }
            else
            {
                Logger.ServerResponseError(httpResponse, "GetSharedUsers");
            }
        }

        public async Task RemoveSelectedUsersFromTemplate()
        {
            // One DELETE per selected user runs concurrently. The selection is cleared after all
            // of them finish, whether each succeeded or failed; failures are only logged.
            await Task.WhenAll(VML.UserViewModel.SelectedUsers.Select(s => RemoveSelectedUser(s.Id)));

            VML.UserViewModel.SelectedUsers = null;
        }

        public async Task<bool> RemoveSelectedUser(string userId)
        {
            var httpResponse = await VML.Client.DeleteAsync($"templates/screen/{SelectedTemplate.Id}/users/{userId}");
            if (httpResponse.IsSuccessStatusCode)
            {
                // On success only the local SharedUsers list is updated. If the user is not in it,
                // FirstOrDefault gives null and Remove changes nothing.
                VML.ScreenTemplateViewModel.SharedUsers.Remove(VML.ScreenTemplateViewModel.SharedUsers.FirstOrDefault(x => x.Id.Equals(userId)));
                return true;
            }

            Logger.ServerResponseError(httpResponse, "RemoveSelectedUser");

            return false;
        }
    }
}
