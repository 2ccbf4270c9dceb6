namespace SydeBex.Wpf.View.Flyouts
{
    using System.Linq;
    using Models;
    using Models.ResultObjects;
    using Models.Searchables;
    using System.Windows.Controls;
    using static ViewModel.VML;
    using Utils;

    /// <summary>
    /// Interaction logic for ProjectSearhFlyout.xaml
    /// </summary>
    public partial class ProjectSearhFlyout
    {
        public ProjectSearhFlyout()
        {
            InitializeComponent();
            // The view sits on a static view model and outlives this flyout, so its filter is set
            // again each time the flyout is built.
            ProjectSearchFlyoutViewModel.SearchableProjectCollectionView.Filter = CollectionUtils.ResetFilter;
            InitializeVariables();
            MBSearchTextBox.SearchableHelper = new ProjectSearchHelper();
        }

        /// <summary>
        /// This method initializes variables.
        /// </summary>
        private void InitializeVariables()
        {
            // The search list is filled from the rows the projects page grid holds when the flyout
            // opens. Projects added later show up only after the flyout is rebuilt.
            ItemCollection ProjectCollection = ProjectsPage.ProjectsGrid.Items;
            ProjectSearchFlyoutViewModel.AddValuesProjectFilterList(ProjectCollection);
        }

        /// <summary>
        /// This method occurs when another Project is selected from the list.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void ProjectSearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProjectFilter filteredProject = ProjectSearchFlyoutViewModel.SelectedProject;
            if (filteredProject != null)
            {
                // The selected item is a ProjectFilter, so the real Project is looked up by Id. If
                // nothing matches, null becomes the current project.
                Project project = ProjectViewModel.projects.Where(x => x.Id.Equals(filteredProject.Id)).FirstOrDefault();
                ProjectViewModel.CurrentProject = project;
                // Scrolls to the chosen project and focuses the main grid so the jump is visible.
                ProjectsPage.ProjectsGrid.ScrollIntoView(project);
                ProjectsPage.ProjectsGrid.Focus();
            }
        }
    }
}
