/*
 * Code-behind for a window that lists door package templates and applies, deletes or shares the
 * selected ones. The constructor connects a door-package searchable to the search box, clears any
 * selection held in the shared view-model and registers the window with it. Changing the list
 * selection copies the selected templates into the view-model and loads their details, and the
 * Apply, Delete and sharing handlers then act on that selection. Apply turns the per-template
 * results into one warning listing failed templates and fields that did not exist. API calls are
 * wrapped in loader entries that are added before the call and removed after it.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.View.Templates.TemplateSharing;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SydeBex.Wpf.View.Templates
{
    /// <summary>
    /// Interaction logic for DoorPackageTemplateWindow.xaml
    /// </summary>
    public partial class DoorPackageTemplateWindow : MBWindow
    {
        public DoorPackageTemplateWindow()
        {
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new Models.Searchables.DoorPackageTemplateSearchable();
            // Clears a selection left in the shared view-model, since the list starts with nothing
            // selected.
            DoorPackageTemplateViewModel.SelectedTemplate = null;
            DoorPackageTemplateViewModel.DoorPackageTemplateWindow = this;
        }

        private async void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // The key combines the type name and the caller name, with a "-1" suffix, and the same
            // string is passed to Remove.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, SydeBex.Wpf.Properties.AppStrings.OverlayApplyDoorPackageTemplate, ActivitySeverity.High, false, 0);

            var result = await DoorPackageTemplateViewModel.ApplyTemplates();
            var resultString = GetResultString(result);
            // The warning appears only when at least one template failed or reported missing
            // fields; an empty result string means a clean apply.
            if (!string.IsNullOrEmpty(resultString))
            {
                MessageBox.Show(resultString, AppStrings.WarningText, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            LoaderViewModel.Remove(loaderKey);
        }

        private async void UsersButton_Click(object sender, RoutedEventArgs e)
        {

            // The shared-user list is awaited before the flyout is created and shown.
            await DoorPackageTemplateViewModel.GetSharedUsers();
            TemplateSharedUserFlyout templateSharedUser = new TemplateSharedUserFlyout(new DoorPackageTemplateSharingHelper());
            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, templateSharedUser);
        }

        /// <summary>
        /// Example: with A and B failed and C succeeding with NonExistingFields "X,Y", the result
        /// is the failure header, a blank line and "A,B,", followed by the additional-fields
        /// header, a blank line and "C : X,Y". An empty list gives an empty string.
        /// </summary>
        private string GetResultString(List<Models.ResultObjects.DoorPackageCreationResult> results)
        {
            string nonExitingFiHeader = AppStrings.TemplateAdditionalFieldsMessage + "\n";
            string nonExitingFieldString = string.Empty;
            string failureHeader = AppStrings.TemplateApplyFailureMessage + "\n";
            string failureString = string.Empty;
            string resultString = string.Empty;
            foreach (var res in results)
            {
                if (res.Failure)
                {
                    failureString = failureString + res.Name + ",";
                }
                else
                {
                    // Missing fields are collected only for templates that did not fail.
                    if (!string.IsNullOrEmpty(res.NonExistingFields))
                    {
                        nonExitingFieldString = nonExitingFieldString + res.Name + " : " + res.NonExistingFields + "\n";
                    }
                }
            }

            if (!string.IsNullOrEmpty(failureString))
            {
                resultString = failureHeader + "\n" + failureString;
            }
            if (!string.IsNullOrEmpty(nonExitingFieldString))
            {
                // The missing-fields block is appended after any failure block, so both can appear
                // in one message.
                resultString = resultString + nonExitingFiHeader + "\n" + nonExitingFieldString;
            }

            return resultString;
        }

        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            string message = SydeBex.Wpf.Properties.AppStrings.DeleteDoorPackageTemplateMessage;
            string title = SydeBex.Wpf.Properties.AppStrings.DeleteDoorPackageTemplateHeader;

            // Deletion runs only when the user answers Yes.
            MessageBoxResult dialogResult = MessageBox.Show(message, title, MessageBoxButton.YesNo);
            if (dialogResult == MessageBoxResult.Yes)
            {
                string loaderKey = this.GetType().Name + "_(" + AppStrings.OverlayApplyDoorPackageTemplate + ")";
                LoaderViewModel.Add(loaderKey, ActivityType.API, SydeBex.Wpf.Properties.AppStrings.OverlayDeleteDoorPackage, ActivitySeverity.High, false, 0);
                await DoorPackageTemplateViewModel.RemoveSelectedTemplate();
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private void ShareTemplates_Click(object sender, RoutedEventArgs e)
        {
            TemplateUserFlyout templateUsers = new TemplateUserFlyout(new DoorPackageTemplateSharingHelper());

            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, templateUsers);
            // Resets the user selection in the shared view-model after the sharing flyout is
            // shown.
            UserViewModel.ResetSelectedUsers();
        }

        private void TemplatesList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Copies SelectedItems into a new list, so the view-model holds a snapshot rather than
            // the live collection.
            DoorPackageTemplateViewModel.SelectedTemplates = new List<DoorPackageTemplate>(TemplatesList.SelectedItems.Cast<DoorPackageTemplate>());
            DoorPackageTemplateViewModel.LoadDoorPackageDetails();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MBFWindow_CloseFlyoutClick(object sender, RoutedEventArgs e)
        {
            FlyoutsViewModel.HideFlyoutInChildWindow(this);
        }
    }
}
