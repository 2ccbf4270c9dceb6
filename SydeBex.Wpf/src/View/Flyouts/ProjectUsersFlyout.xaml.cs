namespace SydeBex.Wpf.View.Flyouts
{
    using Models;
    using Models.Searchables;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Flyouts.Popups;
    using Helpers;
    using Properties;
    using static ViewModel.VML;
    using static Models.ActivitySeverity;

    /// <summary>
    /// Interaction logic for ProjectUsersFlyout.xaml
    /// </summary>
    public partial class ProjectUsersFlyout
    {
        /// <summary>
        /// Constructor method
        /// </summary>
        public ProjectUsersFlyout()
        {
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new ProjectUserSearchable();
        }

        /// <summary>
        /// This method occurs when another user is selected from the datagrid.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void UserDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new collection is built on every selection change, so SelectedUsers always holds
            // every selected row rather than only the last one. Cast throws if any selected item
            // is not a ProjectUser.
            ProjectViewModel.SelectedUsers = new System.Collections.ObjectModel.ObservableCollection<ProjectUser>(UsersDataGrid.SelectedItems.Cast<ProjectUser>());
        }

        /// <summary>
        /// External project Add User button
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void AddUserButton_Click(object sender, RoutedEventArgs e)
        {
            string overlayText = AppStrings.OverlayAddProjectUser;
            // The suffix "-1" keeps this key apart from the remove button's "-2" key when both use
            // the same overlay text.
            var loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, overlayText, Low);

            // This flyout is hidden and recorded as PreviousPage before the add-user page is
            // shown, so that page can come back here.
            FlyoutsViewModel.HideFlyout();
            FlyoutsViewModel.PreviousPage = this;

            var page = new AddUserToProjectFlyoutPage();
            FlyoutsViewModel.Header = AppStrings.AddUsersToProject;
            // The overlay covers only the building of the page. It is removed before the new
            // flyout is shown.
            LoaderViewModel.Remove(loaderKey);
            FlyoutsViewModel.ShowFlyout(page, false);
        }

        /// <summary>
        /// This method occurs when Update button was clicked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            var collection = ProjectViewModel.SelectedUsers;

            // A new popup is made on each click, so RoleSelect is wired to a fresh instance every
            // time. Nothing is updated unless the popup raises RoleSelect.
            UserRolePopup userRolePopup = new UserRolePopup(this, MainWindow);
            userRolePopup.RoleSelect += Popup_RoleSelect;
            userRolePopup.ShowInTheCentreOfTheControl(this);
        }

        /// <summary>
        /// Runs when the popup reports a chosen role. The role update itself happens in the view
        /// model, behind a loading overlay.
        /// </summary>
        private async void Popup_RoleSelect()
        {
            // This key uses an underscore and no numeric suffix, unlike the button keys, so it
            // cannot collide with them.
            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            await ProjectViewModel.UpdateProjectUserRoles();
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// This method occurs when Remove button was clicked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private async void RemoveUserButton_Click(object sender, RoutedEventArgs e)
        {
            string overlayText = AppStrings.OverlayAddProjectUser;
            var loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-2";
            LoaderViewModel.Add(loaderKey, ActivityType.API, overlayText, Low);
            // The overlay stays up until the removal call has finished.
            await ProjectViewModel.RemoveUsers();
            LoaderViewModel.Remove(loaderKey);
        }
    }
}
