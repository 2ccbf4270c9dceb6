/*
 * Gives view models change notification, a logger named after their runtime type, a GET helper and
 * a success flag. GetFromServer reads through the shared VML.Client and either returns the parsed
 * body or logs the response and returns null. Setting ProjectActionSuccessful to false logs the
 * failure and sets the project-level error on VML.ErrorViewModel.
 */
using SydeBex.Wpf.Logging;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
    //can be used on every viewmodel to support propertychanged notify and logging
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool _projectActionSuccessful = false;

        protected Logger Logger;

        public BaseViewModel()
        {
            // GetType returns the derived type, so each subclass logs under its own full type
            // name.
            this.Logger = new Logger(this.GetType().ToString());
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called from a property setter with no argument, CallerMemberName supplies that
        /// property's name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion PropertyChanged

        /// <summary>
        /// Reads the body of a GET as T; null (and a log entry) when the request fails.
        /// </summary>
        protected async Task<T> GetFromServer<T>(string url, [CallerMemberName] string methodName = null) where T : class
        {
            HttpResponseMessage response = await VML.Client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsAsync<T>();
            }
            // methodName defaults to the calling member's name, so the log entry names the method
            // that issued the request.
            Logger.ServerResponseError(response, methodName);
            return null;
        }

        public bool ProjectActionSuccessful
        {
            get => _projectActionSuccessful;
            set
            {
                _projectActionSuccessful = value;
                // Only false logs and sets the error, and setting true does not reset
                // ProjectLevelError.
                if (!_projectActionSuccessful)
                {
                    Logger.Error("The action was not successful.", "ProjectActionSuccessful");
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }
    }
}
