/*
 * Handles the project header bar's buttons by calling shared view models reached through the
 * static VML import. It opens a project, deletes the current project after a Yes/No prompt,
 * reloads the project list while a loader entry is shown, and resets the filters.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for ProjectsHeaderBar.xaml
    /// </summary>
    public partial class ProjectsHeaderBar : UserControl
    {
        public ProjectsHeaderBar()
        {
            InitializeComponent();
        }

        private void OpenProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // The flyout is hidden before the ProjectsPage handler runs with this click's sender
            // and arguments, and RemoveRevision runs after it.
            FlyoutsExtendedViewModel.HideFlyout();
            ProjectsPage.btnOpenDoors_Click(sender, e);
            RemoveRevision();
        }

        private async void DeleteProjectButton_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(AppStrings.DeleteProjectMessageContent, AppStrings.DeleteProjectMessageHeader, MessageBoxButton.YesNo);
            // Only a Yes answer reaches the delete call; No returns without any change.
            if (result == MessageBoxResult.Yes)
            {
                await ProjectViewModel.DeleteCurrentProject();
            }
        }

        private async void ReloadProjectsButton_Click(object sender, RoutedEventArgs e)
        {
            // The key joins the class name and the caller name, and the same string is passed to
            // Remove once GetProjects has completed.
            var key = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(key, ActivityType.API, severity: ActivitySeverity.Low);
            await ProjectViewModel.GetProjects();
            LoaderViewModel.Remove(key);
        }

        private void ResetFilter_Click(object sender, RoutedEventArgs e)
        {
            FilterViewModel.RemoveFilters();
        }
    }
}
