using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.View.Flyouts.Popups;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Properties;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for AddUserToProjectFlyoutPage.xaml
    /// </summary>
    public partial class AddUserToProjectFlyoutPage : BaseUserControl
    {
        public AddUserToProjectFlyoutPage()
        {
            InitializeComponent();

            // The filter is set once, here, and the same user and membership checks apply to every
            // item the list shows.
            SystemUsers.Filter = FilterExistingActiveUsers;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup raises RoleSelect once a role is chosen, and the add runs only then.
            var _UserPopup = new UserRolePopup(this, ViewModel.VML.MainWindow);
            _UserPopup.RoleSelect += Popup_RoleSelect;
            _UserPopup.ShowInTheCentreOfTheControl(this);
            _UserPopup.Focus();
        }
        private async void Popup_RoleSelect()
        {
            var envelopeActionName = GetType().Name + "-(" + Helpers.CommonHelper.GetCallerName(nameof(Popup_RoleSelect)) + ")-1";
            try
            {
                var laoderMessage = AppStrings.OverlayAddUserToProject;
                LoaderViewModel.Add(envelopeActionName, ActivityType.API, laoderMessage);
                await ProjectViewModel.AddUsersToProject();
                // The flyout goes back a page only after the add has completed.
                FlyoutsViewModel.ShowPreviousPage();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Popup_RoleSelect");
                ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                // The loader entry is removed even when the add throws.
                LoaderViewModel.Remove(envelopeActionName);
            }
        }
        private bool FilterExistingActiveUsers(object userObject)
        {
            var _user = userObject as SydeBex.Wpf.Models.User;

            // If the user is inactive do not display the user
            if (!_user.IsActive) return false;

            // Check the user is not already a member of the project
            return ProjectViewModel.ProjectUsers.FirstOrDefault(u => u.User.Id.Equals(_user.Id)) == null;
        }
    }
}
