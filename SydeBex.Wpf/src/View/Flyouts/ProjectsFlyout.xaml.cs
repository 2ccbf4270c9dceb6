namespace SydeBex.Wpf.View.Flyouts
{
    using Models;
    using Models.Searchables;
    using System.Windows;
    using System.Windows.Controls;
    using Helpers;
    using Properties;
    using static ViewModel.VML;
    using static Models.ActivitySeverity;

    /// <summary>
    /// Interaction logic for ProjectsFlyout.xaml
    /// </summary>
    public partial class ProjectsFlyout
    {
        public ProjectsFlyout()
        {
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new ProjectSearchable();
        }

        /// <summary>
        /// Import button onClick event
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private async void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            string loadMessage = AppStrings.OverlayImportProject;

            // The key is the class name, the caller name from CommonHelper and the suffix "-1".
            // Remove must get exactly the same string.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            // The overlay stays up for the whole import and is taken down only after the await
            // returns.
            LoaderViewModel.Add(loaderKey, ActivityType.API, loadMessage, Low);
            await ExternalProjectsViewModel.ImportCurrentProjectWithAuth();
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// This method occurs when another project is selected from the list.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void ProjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and casting null gives null, so
            // CurrentProject can become null. Any row that is not a Project would throw here.
            var currentProject = (Project)ProjectsList.SelectedItem;
            ExternalProjectsViewModel.CurrentProject = currentProject;
        }
    }
}
