/*
 * Shares the selected screen template with users picked in a grid, showing a loader while the
 * share runs. Each grid selection change copies the chosen users into the screen template view
 * model. The share click registers a loader entry and calls AssignUsers when a template and users
 * are set. It then lists any returned errors in a message box and removes the loader entry.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ScreenTemplateUserFlyout.xaml
    /// </summary>
    public partial class ScreenTemplateUserFlyout : UserControl
    {
        public ScreenTemplateUserFlyout()
        {
            InitializeComponent();
        }

        private async void ShareScreen_Click(object sender, RoutedEventArgs e)
        {
            string msg = AppStrings.OverlayShareScreenTemplate;
            // The key joins the type name and caller name, so the Remove call below clears this
            // same entry.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, msg);

            // When no template is selected, no assignment runs and the loader is simply removed.
            if (ScreenTemplateViewModel.SelectedTemplate != null && ScreenTemplateViewModel.SelectedUsers != null)
            {
                // The header is followed by one error per line, so two errors give three lines in
                // the dialog.
                string errorMessages = AppStrings.TemplateSharingErrorMessage + "\r\n";
                List<string> errors = await ScreenTemplateViewModel.AssignUsers();
                if (errors.Count > 0)
                {
                    foreach (string error in errors)
                    {
                        errorMessages += error+ "\r\n";
                    }

                    MessageBox.Show(errorMessages, AppStrings.TemplateSharingErrorHeader);
                }
            }

            LoaderViewModel.Remove(loaderKey);

        }
        private void UserDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each change stores a new snapshot of the selection; clearing it gives an empty
            // collection rather than null.
            ScreenTemplateViewModel.SelectedUsers = new ObservableCollection<User>(UserDataGrid.SelectedItems.Cast<User>());
        }

    }
}
