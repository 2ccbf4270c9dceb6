/*
 * Lets the user sign in to an external project source, list its projects in a flyout, and import
 * the chosen one into the local project list. LoginToShowProjects builds a fresh ProjectsFlyout,
 * keeps its grid, and opens the login dialog. GetClassicProjectsWithAuth then fetches the project
 * list and binds it to that grid, so it relies on LoginToShowProjects having run first; otherwise
 * ProjectsListGrid and ProjectsFlyout are null. Both requests read the shared Username and
 * Password at call time. ImportCurrentProjectWithAuth needs CurrentProject set, and on success it
 * adds the returned project to VML.ProjectViewModel and makes it current.
 */
using GalroVik.API.Dto;
using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.RequestModels;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.DialogForms;
using SydeBex.Wpf.View.Flyouts;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class ExternalProjectsViewModel : BaseViewModel
    {
        #region PUBLIC
        private CollectionView _projectsCollectionView;
        private string _username;
        /// <summary>
        /// Replaced with a new collection on each successful fetch rather than updated in place.
        /// </summary>
        public ICollection<Project> ExistingProjects { get; set; }
        public CollectionView ProjectsCollectionView
        {
            get
            {
                return _projectsCollectionView;
            }
            set
            {
                // Skips the change notice when the same view instance is assigned again.
                if (value != _projectsCollectionView)
                {
                    _projectsCollectionView = value;
                    OnPropertyChanged("ProjectsCollectionView");
                }
            }
        }

        /// <summary>
        /// Unlike ProjectsCollectionView, this setter raises a change notice on every assignment,
        /// even an equal value.
        /// </summary>
        public string Username 
        { 
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        /// Raises no change notice; both requests read it when they build their credentials.
        /// </summary>
        public string Password { get; set; }

        public Project CurrentProject { get; set; }
        public DataGrid ProjectsListGrid { get; set; }
        public ProjectsFlyout ProjectsFlyout { get; set; }
        /// <summary>
        /// Registers a loader entry, prepares the flyout and its grid for a later fetch, and shows
        /// the login dialog.
        /// </summary>
        public void LoginToShowProjects()
        {
            #region Pivot loading
            // The same key is passed to Remove below, so the entry added here is the one cleared.
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            #endregion

            ProjectsFlyout = new ProjectsFlyout();
            ProjectsListGrid = ProjectsFlyout.ProjectsList;
            ClassicAppLoginDialog dialog = new(ClassicAppLoginContextEnum.GetAllProjects);
            dialog.ShowDialog(VML.MainWindow);

            #region Pivot loaded
            // Runs only after ShowDialog returns, so the loader entry stays registered while the
            // dialog is in use.
            VML.LoaderViewModel.Remove(loaderKey);
            #endregion
        }

        /// <summary>
        /// Returns true after binding the fetched projects and showing the flyout, and false after
        /// warning the user and logging the response.
        /// </summary>
        public async Task<bool> GetClassicProjectsWithAuth()
        {
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("mbeProjects/with-auth", new CredentialsDto
            {
                Username = Username,
                Password = Password
            });

            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsAsync<ICollection<ProjectDto>>();
                ExistingProjects = VML.Mapper.Map<ICollection<Project>>(responseContent);
                // The default view is taken over the newly mapped collection, so each fetch binds
                // a new view.
                ProjectsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(ExistingProjects);
                ProjectsListGrid.ItemsSource = ProjectsCollectionView;
                VML.FlyoutsViewModel.Header = AppStrings.ProjectsInTheCurrentSystem;
                VML.FlyoutsViewModel.ShowFlyout(ProjectsFlyout);
                return true;
            }
            else
            {
                // On failure the grid is bound to an empty view, so projects from an earlier fetch
                // are not left on screen.
                ProjectsListGrid.ItemsSource = (CollectionView)CollectionViewSource.GetDefaultView(new Project[] { });
                // A 401 response gets a warning box and any other failure gets an error box; both
                // cases are logged and return false.
                if (response.StatusCode is HttpStatusCode.Unauthorized)
                {
                    MessageBox.Show(AppStrings.ClassicLogin_AuthFailErrorBody, AppStrings.ClassicLogin_AuthFailErrorBody, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    MessageBox.Show(AppStrings.ClassicLogin_ServerErrorBody, AppStrings.ClassicLogin_ServerErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Logger.ServerResponseError(response, nameof(GetClassicProjectsWithAuth));
                return false;
            }
        }

        /// <summary>
        /// Sends the current project together with the credentials, and on success adds the
        /// server's copy locally.
        /// </summary>
        public async Task<bool> ImportCurrentProjectWithAuth()
        {
            CredentialsDto credentials = new CredentialsDto
            {
                Username = Username,
                Password = Password
            };

            // CurrentProject is dereferenced here for its Id, so it must be set before this call.
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync($"mbeProjects/{CurrentProject.Id}/import/with-auth", new ClassicProjectImportReqDto
            {
                ClassicProject = VML.Mapper.Map<ProjectDto>(CurrentProject),
                Credentials = credentials
            });

            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsAsync<ProjectDto>();
                var newProject = VML.Mapper.Map<Project>(responseContent);
                // Adding to the list and then setting CurrentProject makes the imported project
                // both listed and selected.
                VML.ProjectViewModel.projects.Add(newProject);
                VML.ProjectViewModel.CurrentProject = newProject;
                return true;
            }
            else
            {
                if (response.StatusCode is HttpStatusCode.Unauthorized)
                {
                    MessageBox.Show(AppStrings.ClassicLogin_AuthFailErrorBody, AppStrings.ClassicLogin_AuthFailErrorBody, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    MessageBox.Show(AppStrings.ClassicLogin_ServerErrorBody, AppStrings.ClassicLogin_ServerErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Logger.ServerResponseError(response, nameof(ImportCurrentProjectWithAuth));
                return false;
            }
        }

        #endregion
    }
}
