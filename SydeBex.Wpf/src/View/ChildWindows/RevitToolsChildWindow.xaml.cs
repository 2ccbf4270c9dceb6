/*
 * Code-behind for a window of Revit tools, where the work itself is done by the shared
 * RevitViewModel. Most handlers follow one pattern: add a keyed entry to LoaderViewModel to show a
 * busy overlay, await a RevitViewModel operation, then remove the entry. These operations load
 * content, sync doors from or to Revit, update view mappings, add or remove IFC users, or
 * disconnect. The two door-sync handlers catch exceptions, log them and raise
 * ErrorViewModel.ProjectLevelError. Per-item handlers get their data object from the sender
 * control's Tag.
 */
#pragma warning disable CA1416

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for RevitToolsChildWindow.xaml
    /// </summary>
    public partial class RevitToolsChildWindow : MBWindow
    {
        #region Private variables and methods
        /// <summary>
        /// Created in the constructor, named after this type's full name, and used by the sync
        /// handlers' catch blocks.
        /// </summary>
        Logger logger = null;
        #endregion

        public RevitToolsChildWindow()
        {
            InitializeComponent();
            logger = new Logger(GetType().ToString());
        }

        private async void Window_Loaded(object sender,RoutedEventArgs e)
        {
            // The key joins the type name, the caller name and a numeric suffix. The matching
            // Remove call builds no second key, so it clears exactly this entry.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.LoadingRevitData, ActivitySeverity.Low);
            // Fills the window's bound content when it opens; the sync handlers call this again
            // afterwards to refresh it.
            await RevitViewModel.LoadToolsWindowContent();
            LoaderViewModel.Remove(loaderKey);
        }

        private void BtnClose_Click(object sender,RoutedEventArgs e)
        {
            Close();
        }

        private async void BtnSyncFromRevit_Click(object sender,RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-2";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RevitTools_SyncBusyOverlay, ActivitySeverity.High);
            try
            {
                // The result has three outcomes. A non-empty list means doors were imported, so
                // content is reloaded and success is shown. An empty list means nothing changed. A
                // null list makes both lifted comparisons false (null > 0 and null == 0), so it
                // falls to the failure message.
                List<GalroVik.API.Dto.Door.DoorDto> doors = await RevitViewModel.GetDoorSyncUpdateFromRevit(ProjectViewModel.CurrentProject.Id);
                if (doors?.Count > 0)
                {
                    await RevitViewModel.LoadToolsWindowContent();
                    MessageBox.Show(AppStrings.RevitTools_ImportSuccessMessage_Content,
                        AppStrings.RevitTools_ImportSuccessMessage_Title,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (doors?.Count == 0)
                {
                    MessageBox.Show(AppStrings.RevitTools_AlreadySynced_Content,
                        AppStrings.RevitTools_AlreadySynced_Title,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(AppStrings.RevitTools_ImportFailureMessage_Content,
                        AppStrings.RevitTools_ImportFailureMessage_Title,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the caller's name and flagged at project level instead
                // of shown in a dialog.
                logger.Error(ex, CommonHelper.GetCallerName());
                ErrorViewModel.ProjectLevelError = true;
            }
            // Sits outside the try, so the overlay is cleared after both success and a caught
            // exception.
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnSyncToRevit_Click(object sender,RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-3";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RevitTools_SyncBusyOverlay, ActivitySeverity.High);
            try
            {
                // Pushes the current project's door data to Revit, then reloads so the window
                // reflects the export.
                await RevitViewModel.GetDoorSyncUpdateToRevit(ProjectViewModel.CurrentProject.Id);
                await RevitViewModel.LoadToolsWindowContent();
                MessageBox.Show(AppStrings.RevitTools_ExportSuccessMessage_Content,
                        AppStrings.RevitTools_ExportSuccessMessage_Title,
                        MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                logger.Error(ex, CommonHelper.GetCallerName());
                ErrorViewModel.ProjectLevelError = true;
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private void BtnOpenDrawingFile_Click(object sender,RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-5";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RevitTools_SyncBusyOverlay, ActivitySeverity.High);
            // This call is synchronous, so the overlay entry is added and removed within the same
            // UI-thread call.
            RevitViewModel.OpenDrawingFile();
            LoaderViewModel.Remove(loaderKey);
        }

        private async void ChkIsToExport_Checked(object sender,RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-6";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RevitTools_SyncBusyOverlay, ActivitySeverity.Low);
            // If Tag is not a ProjectViewMapping, no update is made, but the loader entry is still
            // added and removed.
            ProjectViewMapping projectViewMapping = (sender as CheckBox).Tag as ProjectViewMapping;
            if (projectViewMapping != null)
            {
                await RevitViewModel.UpdateRevitProjectViewMapping(projectViewMapping);
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnDisconnectFromRevit_Click(object sender,RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms the warning with Yes.
            if (MessageBox.Show(AppStrings.RevitTools_RevitDisconnectWarningContent, AppStrings.RevitTools_RevitDisconnectWarningTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-7";
                LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RevitTools_SyncBusyOverlay, ActivitySeverity.Low);
                bool? isServiceResult = await RevitViewModel.DisconnectFromRevit();
                LoaderViewModel.Remove(loaderKey);
                // The nullable result selects one of three outcomes: true closes the window, false
                // shows an access-failure warning, and null shows a server-failure error.
                if (isServiceResult == true)
                {
                    this.Close();
                }
                else if (isServiceResult == false)
                {
                    MessageBox.Show(AppStrings.RevitTools_RevitDisconnectAccessFailureMsgContent, AppStrings.RevitTools_RevitDisconnectAccessFailureMsgTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    MessageBox.Show(AppStrings.RevitTools_RevitDisconnectServerFailureMsgContent, AppStrings.RevitTools_RevitDisconnectServerFailureMsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }                
            }                
        }

        private async void BtnDeleteMapping_Click(object sender,RoutedEventArgs e)
        {
            // The mapping to remove comes from the clicked button's Tag.
            Mappingconfig mappingconfig = (sender as Button).Tag as Mappingconfig;
            await RevitViewModel.RemoveMapping(mappingconfig);
        }

        private async void BtnCreateBinding_Click(object sender,RoutedEventArgs e)
        {
            await RevitViewModel.CreateMapping();
        }

        private async void ChkSyncIfcUser_Click(object sender,RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-7";
            LoaderViewModel.Add(loaderKey,ActivityType.API,AppStrings.RevitTools_SyncBusyOverlay,ActivitySeverity.Low);
            // IsInIfc sets the direction of the change: true adds the wrapped user to the IFC
            // project, false removes them.
            UserWrapperForIfc userWrapperForIfc = (sender as CheckBox).Tag as UserWrapperForIfc;
            if(userWrapperForIfc!=null)
            {
                if(userWrapperForIfc.IsInIfc)
                {
                    await RevitViewModel.AddIfcProjectUser(userWrapperForIfc);
                }
                else
                {
                    await RevitViewModel.RemoveIfcProjectUser(userWrapperForIfc);
                }
            }
            // Removed after the add or remove call, or straight away when Tag holds no
            // UserWrapperForIfc.
            LoaderViewModel.Remove(loaderKey);
        }

    }
}
