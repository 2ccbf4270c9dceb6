using SydeBex.Wpf.Logging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SydeBex.Wpf.ViewModel
{
    //can be used on every viewmodel to support propertychanged notify and logging
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool _projectActionSuccessful = false;

        protected Logger Logger;

        public BaseViewModel()
        {
            // GetType returns the runtime subclass, so each derived view model logs under its own
            // type name.
            this.Logger = new Logger(this.GetType().ToString());
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion PropertyChanged

        public bool ProjectActionSuccessful
        {
            get => _projectActionSuccessful;
            set
            {
                _projectActionSuccessful = value;
                // Every false assignment logs and raises the flag, even when it was already false;
                // assigning true never clears the project-level flag.
                if (!_projectActionSuccessful)
                {
                    Logger.Error("The action was not successful.", "ProjectActionSuccessful");
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }
    }
}
