/*
 * Holds the client-side user state for the WPF app: the signed-in user, the full user list with
 * views for binding, the current and selected users, and the user roles. LogIn has to run first,
 * because it gets an access token with the password grant and puts it on the shared HTTP client.
 * LoadUsersAsync and GetUserRoles then reuse that client. LoadUsersAsync also relies on the
 * companies view model to fill in each user's company name. Calls that get a non-success response
 * report it as false or null instead of throwing.
 */
using GalroVik.API.Dto.User;
using IdentityModel.Client;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.OleDb;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Config = SydeBex.Wpf.ViewModel.EnvironmentViewModel;
using System.Collections;
using GalroVik.API.Dto.Project;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel
{
    public class UserViewModel : BaseViewModel
    {
        private Models.User _loggedInUser;
        private ObservableCollection<Models.User> _selectedUsers;
        private Models.User _currentUser;
        private CollectionView _userCollectionView;
        private CollectionView _activeUserCollectionView;
        private ObservableCollection<Models.User> _users;

        public Models.User LoggedInUser
        {
            get
            {
                return _loggedInUser;
            }

            set
            {
                // Like the other setters, this one raises PropertyChanged only when the reference
                // changes, so assigning the same instance again notifies nothing.
                if (value != _loggedInUser)
                {
                    _loggedInUser = value;
                    OnPropertyChanged();
                }
            }
        }
        
        public ObservableCollection<Models.User> SelectedUsers
        {
            get
            {
                return _selectedUsers;
            }

            set
            {
                if (_selectedUsers != value)
                {
                    _selectedUsers = value;
                    OnPropertyChanged();
                }
            }
        }

        public Models.User CurrentUser
        {
            get => _currentUser;
            set
            {
                if (value != _currentUser)
                {
                    _currentUser = value;
                    OnPropertyChanged();
                }
            }
        }

        public CollectionView UserCollectionView
        {
            get => _userCollectionView;
            set
            {
                if (_userCollectionView != value)
                {
                    _userCollectionView = value;
                    OnPropertyChanged();
                }
            }
        }

        public CollectionView ActiveUserCollectionView
        {
            get => _activeUserCollectionView;
            set
            {
                if (_activeUserCollectionView != value)
                {
                    _activeUserCollectionView = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<Models.User> Users
        {
            get => _users;
            set
            {
                if (_users != value)
                {
                    _users = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<Models.UserRole> UserRoles { get; set; }

        public void ResetSelectedUsers()
        {
            // Goes through VML.UserViewModel rather than this instance, so it clears whichever
            // instance that reference holds.
            VML.UserViewModel.SelectedUsers = null;
        }

        /// <summary>
        /// Requests "allUsers" relative to the client's base address and maps the result without
        /// sorting, company names or any change to Users; a non-success status gives null.
        /// </summary>
        public async Task<List<Models.User>> GetUsers()
        {
            var getUsers = "allUsers";
            HttpResponseMessage userResponse = await VML.Client.GetAsync(getUsers);

            if (userResponse.IsSuccessStatusCode)
            {
                List<UserDto> userDto = await userResponse.Content.ReadAsAsync<List<UserDto>>();
                var users = VML.Mapper.Map<List<Models.User>>(userDto);
                return users;
            }

            return null;
        }

        public async Task<bool> LoadUsersAsync()
        {
            var getUsers = "allUsers";
            HttpResponseMessage userResponse = await VML.Client.GetAsync(getUsers);

            if (userResponse.IsSuccessStatusCode)
            {
                IEnumerable<UserDto> userDto = await userResponse.Content.ReadAsAsync<IEnumerable<UserDto>>();
                // Replacing the collection sorts it by Name and raises PropertyChanged for
                // bindings that watch Users.
                Users = new ObservableCollection<Models.User>(VML.Mapper.Map<IEnumerable<Models.User>>(userDto).OrderBy(x => x.Name));

                bool success = true;

                // Companies are fetched only when none are loaded yet, so an already filled list
                // is reused as is.
                if (VML.CompaniesViewModel.Companies == null ||
                    VML.CompaniesViewModel.Companies.Count == 0)
                {
                    success = await VML.CompaniesViewModel.GetAllCompanies();
                }

                if (success)
                {
                    var companies = VML.CompaniesViewModel.Companies;
                    foreach (var user in Users)
                    {
                        // Picks the first company whose Users list has a UserId equal to this
                        // user's Id. For example, a user with Id 7 listed under company "A" gets
                        // Company "A"; a user found in no company gets null.
                        var userCompany = companies.FirstOrDefault(c => c.Users.Any(u => u.UserId.Equals(user.Id)));
                        user.Company = userCompany?.Name;
                    }
                    
                    // These views are set only after the company lookup succeeds. If
                    // GetAllCompanies fails, Users has already been replaced, but both views keep
                    // their earlier values and the method returns false.
                    UserCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(Users);
                    // The active view is the default view of a separate Where sequence over Users,
                    // not of Users itself, so it is a different view object from
                    // UserCollectionView.
                    ActiveUserCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(Users.Where(u => u.IsActive));
                    return true;
                }
            }

            return false;
        }

        public async Task<bool> LogIn(string username, string password)
        {
            var tokenRequest = new IdentityModel.Client.PasswordTokenRequest
            {
                Address = EnvironmentViewModel.AppConfigs.TokenUrl,
                ClientId = "YOUR_CLIENT_ID",
                ClientSecret = "YOUR_CLIENT_SECRET",
                UserName = username,
                Password = password,
            };

            // IsError being true makes the method return false before any header or user state is
            // touched.
            var tokenResponse = await VML.IdentityClient.RequestPasswordTokenAsync(tokenRequest);

            if (tokenResponse.IsError)
            {
                return false;
            }

            VML.Token = tokenResponse.AccessToken;
            // The bearer header has to be set before the "loggedInUser" request, and every later
            // call on the shared client carries this token too.
            VML.Client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", VML.Token);
            HttpResponseMessage response = await VML.Client.GetAsync("loggedInUser");

            if (response.IsSuccessStatusCode)
            {
                UserDto userDto = await response.Content.ReadAsAsync<UserDto>();
                LoggedInUser = VML.Mapper.Map<Models.User>(userDto);
                // The password passed in is copied onto the mapped model after mapping.
                LoggedInUser.Password = password;
                // Runs after LoggedInUser is assigned because UpdateLocalization reads its
                // LanguageId.
                UpdateLocalization();
                return true;
            }
            else
            {
                Logger.ServerResponseError(response, "LogIn");
                return false;
            }
        }

        public async Task<bool> GetUserRoles()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("userRoles");

            if (response.IsSuccessStatusCode)
            {
                ObservableCollection<UserRoleDto> userRolesDto = await response.Content.ReadAsAsync<ObservableCollection<UserRoleDto>>();
                // UserRoles is an auto-property, so this assignment raises no PropertyChanged.
                UserRoles = VML.Mapper.Map<ObservableCollection<Models.UserRole>>(userRolesDto);
                return true;
            }
            else
            {
                Logger.ServerResponseError(response, "GetUserRoles");
                return false;
            }
        }

        public bool ActiveUsersFilter(object item)
        {
            // Returns false for null items and for items that are not Models.User, so the filter
            // never throws on them.
            return (item as Models.User)?.IsActive ?? false;
        }

        private void UpdateLocalization()
        {
            // Skips saving the settings when the stored language already matches; otherwise it
            // stores the user's LanguageId and persists it.
            if (LoggedInUser.LanguageId == Properties.Settings.Default.UserLanguage)
            {
                return;
            }

            Properties.Settings.Default.UserLanguage = LoggedInUser.LanguageId;
            Properties.Settings.Default.Save();
        }
    }
}
