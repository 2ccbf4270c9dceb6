/*
 * Fetches project news feed entries from the API and holds them in one bindable collection, and
 * can post a new entry. Both fetch methods replace that collection wholesale. GetProjectNewsFeed
 * narrows the request to the current project through the route, while GetAllProjectNewsFeeds
 * requests the unfiltered list. Every method logs a failed response and reports it as false;
 * nothing is thrown.
 */
using SydeBex.Wpf.Models;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
    public class ProjectNewsFeedViewModel : BaseViewModel
    {
        private ObservableCollection<ProjectNewsFeed> _projectNewsFeedObservableCollection;

        public ObservableCollection<ProjectNewsFeed> ProjectNewsFeedObservableCollection
        {
            get => _projectNewsFeedObservableCollection;
            set
            {
                if (_projectNewsFeedObservableCollection != value)
                {
                    _projectNewsFeedObservableCollection = value;
                    OnPropertyChanged("ProjectNewsFeedObservableCollection");
                }
            }
        }

        public ProjectNewsFeedViewModel()
        {
            // Starts empty, so bindings have a collection to show before any fetch completes.
            ProjectNewsFeedObservableCollection = new ObservableCollection<ProjectNewsFeed>();
        }

        public async Task<bool> AddProjectNewsFeed()
        {
            var updateModel = new ProjectNewsFeed();
            var response = await VML.Client.PostAsJsonAsync("projectnewsfeed", updateModel);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            Logger.ServerResponseError(response, "AddProjectNewsFeed");
            return false;
        }

        public async Task<bool> GetProjectNewsFeed()
        {
            // A "/" separates the route from the project Id. For example, Id 42 requests
            // "projectnewsfeed/42".
            var response = await VML.Client.GetAsync($"projectnewsfeed/{VML.ProjectViewModel.CurrentProject.Id}");
            if (response.IsSuccessStatusCode)
            {
                var results = await response.Content.ReadAsAsync<ObservableCollection<ProjectNewsFeed>>();
                // The deserialized collection becomes the new instance; the setter raises a change
                // because the reference differs.
                ProjectNewsFeedObservableCollection = results;
                return true;
            }

            Logger.ServerResponseError(response, "GetProjectNewsFeed");
            return false;
        }

        public async Task<bool> GetAllProjectNewsFeeds()
        {
            // With no project segment in the route, this requests every feed rather than one
            // project's entries.
            var response = await VML.Client.GetAsync("projectnewsfeed");
            if (response.IsSuccessStatusCode)
            {
                var results = await response.Content.ReadAsAsync<ObservableCollection<ProjectNewsFeed>>();
                ProjectNewsFeedObservableCollection = results;
                return true;
            }

            Logger.ServerResponseError(response, "GetAllProjectNewsFeeds");
            return false;
        }
    }
}
