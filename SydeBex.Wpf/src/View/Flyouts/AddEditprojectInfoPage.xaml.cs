/*
 * Code-behind for a flyout page that adds or edits a project. The constructor registers AddProject
 * and EditProject as the view model's AddEvent and EditEvent. The Add/Edit button checks the
 * project name before invoking the view model's CurrentEvent, so neither handler runs on an
 * invalid name. Both handlers surround their work with a loader entry keyed by a name built from
 * the type and the caller. Cancel and a successful edit close the flyout.
 */
using log4net;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.View.Flyouts.Popups;
using System.Text.RegularExpressions;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for AddEditprojectInfoPage.xaml
    /// </summary>
    public partial class AddEditprojectInfoPage : BaseUserControl
    {
        public AddEditprojectInfoPage()
        {
            InitializeComponent();
            AddEditProjectsFlyoutViewModel.AddEvent = new RoutedEventHandler(AddProject);
            AddEditProjectsFlyoutViewModel.EditEvent = new RoutedEventHandler(EditProject);
            // Keeps a separate copy of the name as it was when the page opened; a null or empty
            // name is stored as an empty string.
            AddEditProjectsFlyoutViewModel.CurrentProjectName = !string.IsNullOrEmpty(ProjectViewModel.CurrentProject.Name) ? string.Copy(ProjectViewModel.CurrentProject.Name) : string.Empty;

            // Set the focus on form entry
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(delegate { NameText.Focus(); Keyboard.Focus(NameText); }));
        }
        private async void AddEditButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string projectNameCopy = string.Copy(ProjectViewModel.CurrentProject.Name ?? string.Empty);
                // The name must be one or more word characters, hyphens, dots or spaces: 'Site
                // A-1.v2' passes, while an empty name or 'A/B' fails and shows the file name error
                // instead.
                var regex = new Regex(@"^[\w\-. ]+$");
                if (regex.Match(projectNameCopy).Success)
                {
                    AddEditProjectsFlyoutViewModel.CurrentEvent(sender, e);
                }
                else
                {
                    MessageBox.Show(AppStrings.FileNameErrorMessageContent, AppStrings.FileNameErrorMessageHeader, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AddEditButton_Click");
                ErrorViewModel.ProjectLevelError = true;
            }
        }
        private void AddProject(object sender, RoutedEventArgs e)
        {
            // The same key must be passed to Remove to clear this loader entry.
            var envelopeActionName = GetType().Name + "-(" + Helpers.CommonHelper.GetCallerName(nameof(AddProject)) + ")-1";
            LoaderViewModel.Add(envelopeActionName, ActivityType.Loading, AppStrings.OverlayAddProject, ActivitySeverity.Low);
            AddEditProjectsFlyoutViewModel.SetDefaultTemplate();
            AddEditProjectsFlyoutViewModel.TriggerChangeToTemplatePage(sender);
            LoaderViewModel.Remove(envelopeActionName);
        }
        private async void EditProject(object sender, RoutedEventArgs e)
        {
            var laoderMessage = AppStrings.EditProject;
            var envelopeActionName = GetType().Name + "-(" + Helpers.CommonHelper.GetCallerName(nameof(EditProject)) + ")-2";
            LoaderViewModel.Add(envelopeActionName, ActivityType.API, laoderMessage, ActivitySeverity.High);
            try
            {
                // The flyout is hidden only when the update completes. On an exception it stays
                // open and the project-level error flag is set, and finally still removes the
                // loader.
                await ProjectViewModel.UpdateProjectWithValidations();
                FlyoutsViewModel.HideFlyout();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "EditProject");
                ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                LoaderViewModel.Remove(envelopeActionName);
            }
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets CurrentProject to the item currently selected in ProjectsView before closing.
            ProjectViewModel.CurrentProject = (Project)ProjectViewModel.ProjectsView.CurrentItem;
            FlyoutsViewModel.HideFlyout();
        }

        private void CountryDropDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the raw index, which is -1 when the ComboBox has no selection.
            ProjectViewModel.SetProjectLanguage((sender as ComboBox).SelectedIndex);
        }
    }
}
