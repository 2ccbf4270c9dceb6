/*
 * Handles the menu bar's clicks. Each handler calls a view model reached through VML, opens a
 * flyout, child window or page, or writes a file. Long-running handlers register a keyed entry
 * with VML.LoaderViewModel, await the work and then remove the same key, so the key string built
 * in a handler must be identical at Add and Remove. Many handlers first call
 * DoorViewModel.DoorViewHasErrors and do nothing while the door view reports errors. Handlers that
 * catch exceptions log them and set ErrorViewModel.ProjectLevelError instead of rethrowing. The
 * file work covers split-and-merge PDF reports, project backup and restore under a configured
 * extension, and a line-based .tsm export.
 */
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;

namespace SydeBex.Wpf
{
    using System.Windows.Input;
    using SydeBex.Wpf.Enums;
    using SydeBex.Wpf.Helpers;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Properties;
    using SydeBex.Wpf.Utils;
    using SydeBex.Wpf.View;
    using SydeBex.Wpf.View.ChildWindows;
    using SydeBex.Wpf.View.DialogForms;
    using SydeBex.Wpf.View.Flyouts;
    using SydeBex.Wpf.View.Templates;
    using SydeBex.Wpf.ViewModel;
    using System.Windows.Forms;
    using System.Text;
    using System.Threading.Tasks;
    using SydeBex.WpfControls.MBDataGridExtended;
    using System.Windows.Threading;
    using DataTable = System.Data.DataTable;
    using IdentityModel.OidcClient;
    using IdentityModel.Client;
    using MessageBox = System.Windows.MessageBox;
    using DataGridColumn = System.Windows.Controls.DataGridColumn;

    public partial class MenuControl : BaseUserControl
    {
        /// <summary>
        /// Extension for backup and restore files, read once from the fileExtension app setting.
        /// AppSettings.Get returns null when the key is missing, and BackupProject_click and
        /// RestoreProject_click both use this value.
        /// </summary>
        private string FileExtension;
        public MenuControl()
        {
            // Loads the XAML and wires the named click handlers before any of them can run.
            InitializeComponent();
            FileExtension = ConfigurationManager.AppSettings.Get("fileExtension");
        }

        private void ImportProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts the login step that the external projects view model needs before it can list
            // projects to import.
            VML.ExternalProjectsViewModel.LoginToShowProjects();
        }

        private void AddProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Switches the shared add/edit view model into add mode before the flyout is created,
            // so the flyout starts in that mode.
            VML.AddEditProjectsFlyoutViewModel.SetToAddProject();
            new AddEditProjectFlyout();
        }

        private void EditProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Same flyout as the add button, but the view model is first switched into edit mode.
            VML.AddEditProjectsFlyoutViewModel.SetToEditProject();
            new AddEditProjectFlyout();
        }


        private async void DoorPageReportButton_Click(object sender, RoutedEventArgs e)
        {
            // Loader keys follow the pattern "TypeName-(caller)-N". The trailing number keeps each
            // handler's key distinct from the others.
            string parentLoaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("DoorPageReportButton_Click")})-1";
            // Two loader entries are registered. Only parentLoaderKey is removed below, both on
            // success and in the catch, while this entry is created with the extra true argument.
            VML.LoaderViewModel.Add($"{parentLoaderKey}-self-distruct", ActivityType.Loading, AppStrings.GeneratingReport, ActivitySeverity.High, true);
            VML.LoaderViewModel.Add(parentLoaderKey, ActivityType.Loading, AppStrings.GeneratingReport, ActivitySeverity.Low);
            try
            {
                // The report arrives as several PDF streams, one per part, which are written out
                // separately and then merged.
                List<Stream> report = await VML.ReportViewModel.GenarateDoorDetailReport();
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog { DefaultExt = ".pdf", Filter = "Pdf Files|*.pdf" };
                var result = saveFileDialog.ShowDialog();
                // A cancelled dialog skips the file work but still reaches the loader removal
                // below.
                if (result == true)
                {
                    string FileName = saveFileDialog.FileName;
                    int index = 1;
                    List<string> filePaths = new List<string>();
                    foreach (var stream in report)
                    {
                        // Every ".pdf" in the chosen name is replaced to give numbered part files.
                        // For example, C:\out\doors.pdf yields C:\out\doors_1.pdf,
                        // C:\out\doors_2.pdf and so on, and index increases once per stream.
                        string filePath = FileName.Replace(".pdf", $"_{index++}.pdf");
                        using (var fileStream = File.Create(filePath))
                        {
                            // Copies from the stream's current position into a newly created or
                            // overwritten file. The using block closes the file before the merge
                            // reads it.
                            stream.CopyTo(fileStream);
                            filePaths.Add(filePath);
                        }
                    }
                    // Merges the numbered part files, in list order, into the file name the user
                    // chose.
                    VML.ReportViewModel.MergePDFs(FileName, filePaths.ToArray());
                }
                VML.LoaderViewModel.Remove(parentLoaderKey);
            }
            catch (Exception ex)
            {
                VML.LoaderViewModel.Remove(parentLoaderKey);
                MessageBox.Show(AppStrings.ReportGenerationFailed, "Error", MessageBoxButton.OK);
            }
        }

        private async void DoorLabelReportButton_Click(object sender, RoutedEventArgs e)
        {

            // Opens the label report settings as a modal child window over the main window, with
            // no loader and no error handling.
            LabelReportSettingsChildWindow labelReportSettings = new LabelReportSettingsChildWindow();
            labelReportSettings.ShowDialog(VML.MainWindow);
        }


        private void AddSelectedHWButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flyout is registered in VML.Pages before it is shown, in the same way as
                // AddHardwareButton_Click, which differs only in its header text.
                var bundleAddFlyout = new BundlesAddFlyout();
                VML.Pages.Add(bundleAddFlyout);
                VML.FlyoutStateViewModel.ValidateAndShowFlyout(bundleAddFlyout, AppStrings.AddHardwareSelectedDoor);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "AddSelectedHWButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void OpdTest1Button_Click(object sender, RoutedEventArgs e)
        {

            // Applies the door view model's custom filter directly, with no error check or loader.
            VML.DoorViewModel.SetCustomFilter();
        }

        private async void OpdTest2Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DoorDetailsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VML.DoorPivotFlyoutViewModel.GeneratePivotView();
                VML.FlyoutStateViewModel.ValidateAndShowFlyout(new DoorPivotFlyout(), "");
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "DoorDetailsButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void TestDoorButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the door grid performance check, then stamps the update time.
            VML.DoorViewModel.CheckGridPerformance();


            // DateTime.Now is local time, converted with the current culture's default format and
            // appended after the LastUpdate text.
            VML.DoorViewModel.LastUpdateTime = AppStrings.LastUpdate + " " + DateTime.Now;
        }
        private void AddHardwareButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same sequence as AddSelectedHWButton_Click: register the flyout in VML.Pages,
                // then validate and show it under the add-hardware header.
                var bundleAddFlyout = new BundlesAddFlyout();
                VML.Pages.Add(bundleAddFlyout);
                VML.FlyoutStateViewModel.ValidateAndShowFlyout(bundleAddFlyout, AppStrings.AddHaware);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "AddHardwareButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void ChangeStatusButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The status setup flyout is shown through the same validate-and-show path as the
                // other flyouts, and any exception is logged.
                var statusFlyout = new DoorStatusFlyout();
                VML.FlyoutStateViewModel.ValidateAndShowFlyout(statusFlyout, AppStrings.StatusFieldSetup);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "ChangeStatusButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public async void OnCreateHardwareClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hardware is created only when exactly one door is selected and the door view has
                // no errors. In every other case the click does nothing, without a message.
                if (VML.DoorViewModel.SelectedDoors.Count == 1 && !VML.DoorViewModel.DoorViewHasErrors())
                {
                    await VML.HardwareBundleViewModel.CreateHardwareFromSelected(VML.MainWindow);
                }

            }
            catch (Exception exc)
            {
                Logger.Error(exc, "OnCreateHardwareClicked");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void AnyButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the menu control's visibility. TestDoorButton_MouseDown does the same on a
            // mouse press.
            VML.MenuControlViewModel.ShowHideMenuControl();
        }

        private void MBDataGridButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the data grid demo as a non-modal window, so the main window stays usable.
            MBDataGridDemo wind = new MBDataGridDemo();
            wind.Show();
        }

        private void AddDoorPackageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flyout is built with true and shown through the extended-flyout path, unlike
                // the standard bundle flyouts.
                var doorPackageAddFlyout = new DoorPackageAddFlyout(true);
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(doorPackageAddFlyout, AppStrings.AddDoorPackage);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "AddDoorPackageButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }

        private void DoorPackage(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows a new extended door package flyout each time. Errors are logged and set
                // the project-level error flag.
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(new DoorPackageFlyoutExtended(), AppStrings.DoorPackage);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "DoorPackage");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public async void OnRevisionClick(object sender, RoutedEventArgs e)
        {
            // The loader is shown with high severity while the revision loads.
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("OnRevisionClick")})-2";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.LoadRevision,ActivitySeverity.High);
            // Door filters are cached before leaving the door page for the revision page.
            VML.DoorViewModel.CacheFilters();
            // The revision data is loaded for the current project before RevisionPage is
            // constructed, so the page exists only after the data is in place.
            await VML.RevisionViewModel.LoadRevision(VML.ProjectViewModel.CurrentProject.Id, true);
            RevisionPage revisionPage = new RevisionPage();
            // The page is registered under its breadcrumb key first, and LoadPage then navigates
            // to that key, so the two calls must stay in this order.
            VML.NavigationViewModel.SetMainPage(BreadCrumbEnum.RevisionPage, revisionPage);
            VML.NavigationViewModel.LoadPage(BreadCrumbEnum.RevisionPage);
            VML.LoaderViewModel.Remove(loaderKey);

        }

        /// <summary>
        /// Ask for a location to store Project model in a zip format containing context for restoring in a new installation 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BackupProject_click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("BackupProject_click")})-3";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.BackupProjectWaitMessage);

            // The backup is produced before the user chooses a folder, so it is built even if the
            // dialog is then cancelled.
            var archiveResult = await VML.ArchiveViewModel.BackupProject();

                FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                if (folderDlg.ShowDialog() == DialogResult.OK)
                {
                    string SelectedPath = folderDlg.SelectedPath;
                // The target is the chosen folder plus the project name and the configured
                // extension.
                string zipFilePath = GetZipFilePath(SelectedPath);
                // FileMode.Create overwrites an existing backup with the same project name.
                FileStream fileStream = new FileStream(zipFilePath, FileMode.Create, FileAccess.Write);
                await archiveResult.CopyToAsync(fileStream);
                // The file stream is disposed explicitly after the async copy, which flushes the
                // written data to disk.
                fileStream.Dispose();
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private string GetZipFilePath(string selectedPath)
        {
            // For example, folder C:\Backups, project Tower and extension .mbx give
            // C:\Backups\Tower.mbx. If FileExtension is null, the name is the bare project name.
            return Path.Combine(selectedPath, VML.ProjectViewModel.CurrentProject.Name + FileExtension);
            
        }


        /// <summary>
        /// Ask for a .mbx file  to open  a Project model in a zip format containing context for restoring in the bd
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void RestoreProject_click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("RestoreProject_click")})-4";
            OpenFileDialog dialog = new OpenFileDialog();
            // Builds a filter from the configured extension. With .mbx it becomes "MBX Files
            // (*.mbx)|*.mbx", so only files with that extension are listed.
            dialog.Filter = "MBX Files (*"+FileExtension+")|*"+FileExtension;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The loader is added only after a file has been chosen, so cancelling the dialog
                // shows nothing.
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.RestoreProgressMessage);
                string filepath = dialog.FileName;
                // Restores the chosen archive through the archive view model, then removes the
                // loader.
                await VML.ArchiveViewModel.RestoreProject(filepath);            
                VML.LoaderViewModel.Remove(loaderKey);
            }
        }
        private void AdjustHeadersButton_Click(object sender, RoutedEventArgs e)
        {
            // AdjustHeaderButtonClik is a callback set elsewhere. It is invoked only when one has
            // been assigned and the door view has no errors.
            if (VML.MenuControlViewModel.AdjustHeaderButtonClik != null && !VML.DoorViewModel.DoorViewHasErrors())
            {
                VML.MenuControlViewModel.AdjustHeaderButtonClik(e);
            }
        }

        private void TestDoorButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            VML.MenuControlViewModel.ShowHideMenuControl();
        }

        private async void OnDeleteDoors(object sender, RoutedEventArgs e)
        {
            try
            {
                // The && short-circuits, so the confirmation box appears only when the door view
                // has no errors. Deletion runs only after OK.
                if (!VML.DoorViewModel.DoorViewHasErrors() && MessageBox.Show(AppStrings.Delete_Door_MessageBox_Header
                                               , AppStrings.Delete_Door_Message
                                               , MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("OnDeleteDoors")}";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.Deleting_Doors, ActivitySeverity.High);
                    try
                    {
                        await VML.DoorViewModel.DeleteDoors();
                    }
                    finally
                    {
                        // finally removes the loader even when DeleteDoors throws, and the outer
                        // catch then logs the error and sets the project-level flag.
                        VML.LoaderViewModel.Remove(loaderKey);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "OnDeleteDoors");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void CreateDoorButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the door creation flyout through the extended-flyout path, with the usual
                // log-and-flag error handling.
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(new CreateDoorFlyout(), AppStrings.Create_Door);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "CreateDoorButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public async void OnCopyDoor(object sender, RoutedEventArgs e)
        {
            // The key is built before the try, so the removal at the end can use it after a caught
            // failure as well as after success.
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("OnCopyDoor")}";
            try
            {
                {
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.CopyDoors, ActivitySeverity.High);
                    await VML.DoorViewModel.CopyDoor();
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "OnCopyDoor");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            // Placed after the catch, so the loader is removed on success and on any handled
            // exception.
            VML.LoaderViewModel.Remove(loaderKey);
        }

        public async void HardwareCollection_Click(object sender, RoutedEventArgs e)
        {
            // Door filters are cached before switching to the hardware collection page.
            VML.DoorViewModel.CacheFilters();
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("HardwareCollection_Click")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.HardwareCollectionLoadMessage, ActivitySeverity.High);
            // The collection is created before the page is constructed, so the page is built after
            // the data exists.
            await VML.HardwareCollectionsViewModel.CreateHardwareCollection();
            HardwareCollectionPage hardwareCollectionPage = new HardwareCollectionPage();
            // The sidebar's group button is wired to this new page instance's handler, so the
            // sidebar acts on the page that is about to be shown.
            VML.MainWindow.HardwareCollectionSideBar.GroupButton.AssingClickEvent(hardwareCollectionPage.GroupButton_Click);
            // Registers the page under its breadcrumb key, then loads it, in the same order used
            // for the revision page.
            VML.NavigationViewModel.SetMainPage(BreadCrumbEnum.HardwareCollectionPage, hardwareCollectionPage);
            VML.NavigationViewModel.LoadPage(BreadCrumbEnum.HardwareCollectionPage);
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void ScreenTemplatesButton_Click(object sender, RoutedEventArgs e)
        {
            // Opening the screen templates, including any loading, is left entirely to the menu
            // control view model.
            await VML.MenuControlViewModel.OpenScreenTemplates(VML.MainWindow);
        }

        private async void HardwarePackageTemplatesButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("HardwarePackageTemplatesButton_Click")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadingMessageHardwarePackageTemplates, ActivitySeverity.High);
            // Templates are fetched first, then users, and both complete before the window is
            // created.
            await VML.HardwarePackageTemplateViewModel.GetHardwarePackageTemplateAsync();
            await VML.UserViewModel.LoadUsersAsync();
            var hardwarePackageTemplateWindow = new HardwarePackageTemplateWindow();
            // The window title is set here as a literal string, not from AppStrings.
            hardwarePackageTemplateWindow.Title = "Beslagpakke maler";
            // The loader is removed before ShowDialog, because the modal call blocks until the
            // window is closed.
            VML.LoaderViewModel.Remove(loaderKey);
            hardwarePackageTemplateWindow.ShowDialog(VML.MainWindow);
        }
        private async void DoorPackageTemplateButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("DoorPackageTemplateButton_Click")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadingMessageDoorPackages, ActivitySeverity.High);
            // Same sequence as the hardware package templates: load templates and users, set a
            // literal title, remove the loader, then show the modal window.
            await VML.DoorPackageTemplateViewModel.GetDoorPackageTemplates();
            await VML.UserViewModel.LoadUsersAsync();
            var doorPackageTemplateWindow = new DoorPackageTemplateWindow();
            doorPackageTemplateWindow.Title = "Dørpakke maler";
            VML.LoaderViewModel.Remove(loaderKey);
            doorPackageTemplateWindow.ShowDialog(VML.MainWindow);
        }

        private async void ViewUsersButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("ViewUsersButton_Click")}";
            VML.LoaderViewModel.Add(loaderKey);
            // The project users are fetched before the flyout is created and shown.
            await VML.ProjectViewModel.GetProjectUsers();
            var projectUserFlyout = new ProjectUsersFlyout();
            // The header is set on the shared flyouts view model before ShowFlyout, so the flyout
            // opens with this title.
            VML.FlyoutsViewModel.Header = AppStrings.Users;
            VML.FlyoutsViewModel.ShowFlyout(projectUserFlyout, 410);
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void LoadSystemCodes_click(object sender, RoutedEventArgs e)
        {
            string temp = AppStrings.LoadSystemCodes;
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("LoadSystemCodes_click")})-5";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp);
            // System codes are loaded only when a project is open. Otherwise a message is shown,
            // and the loader is removed in both cases.
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                await VML.ProjectCodeViewModel.LoadSystemCodes();
            }
            else
            {
                MessageBox.Show(
                    AppStrings.NotSelectProjectErrorMessageContent,
                    AppStrings.NotSelectProjectErrorMessageHeader,
                    MessageBoxButton.OK);
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }


        private async void LockProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Locking is limited to admin users. Others get the permission error and no dialog.
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                MessageBoxResult result = MessageBox.Show(AppStrings.LockProjectMessage, AppStrings.LockProject, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    string temp = AppStrings.LockProject;
                    var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("LockProjectButton_Click")})-6";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp, ActivitySeverity.Low);
                    // Locking goes through the same revision dialog as UpdateRevision_Click, and
                    // the loader stays up while that dialog is open.
                    await AddRevision();
                    VML.LoaderViewModel.Remove(loaderKey);

                }
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        /// <summary>
        /// Shows the revision dialog, pre-filled with the current revision. When it is confirmed,
        /// creates the revision and optionally a snapshot. Cancelling the dialog does nothing.
        /// </summary>
        private static async Task AddRevision()
        {
            RevisionEditDialog dialog = new RevisionEditDialog(VML.ProjectViewModel.CurrentProject.Revision);
            if (dialog.ShowDialog(VML.MainWindow) == true)
            {
                // InputText holds the revision value and InputTextValue holds its description. The
                // description is reused below as the snapshot name.
                var rev = dialog.InputText;
                var description = dialog.InputTextValue;
                // The revision is created first, so the snapshot below reads
                // CurrentProject.Revision after this call.
                await VML.ProjectViewModel.CreateRevision(rev, description);

                // The snapshot step runs only when the dialog's save-snapshot option is set on
                // SnapshotViewModel.
                if(VML.SnapshotViewModel.IsToSaveSnapshotInRevisionEditDialog)
                {
                    var loaderKey = $"AddRevision-({AppStrings.CreateSnapshotTitle})-7";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.CreateSnapshotTitle, ActivitySeverity.Low);
                    try
                    {
                        // Builds the snapshot from the project id, the logged-in user's id and the
                        // project's revision number read after CreateRevision.
                        var snapshot = new Snapshot() { Name = description, ProjectId = VML.ProjectViewModel.CurrentProject.Id, UserId = VML.UserViewModel.LoggedInUser.Id, RevisionNumber = VML.ProjectViewModel.CurrentProject.Revision };
                        snapshot = await VML.SnapshotViewModel.CreateSnapshot(snapshot);
                    }
                    catch (Exception)
                    {
                        // A failed snapshot is not rethrown: the loader is removed and a message
                        // is shown, while the revision created above stays in place.
                        VML.LoaderViewModel.Remove(loaderKey);
                        MessageBox.Show(AppStrings.SnapshotGenerationFailed, AppStrings.Snapshot_NewSnapshotNameDialog_ErrorMessage, MessageBoxButton.OK);
                    }
                    VML.LoaderViewModel.Remove(loaderKey);
                }
            }
        }

        private async void UpdateRevision_Click(object sender, RoutedEventArgs e)
        {
            // The key here does not use GetCallerName, unlike most handlers, but the same string
            // is used for Add and Remove.
            var loaderKey = $"{GetType().Name}_UpdateRevision_Click";
            string temp = AppStrings.OverlayChangeRevision;
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp, ActivitySeverity.High);
            // Unlike LockProjectButton_Click, there is no admin check before the revision dialog.
            await AddRevision();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void ExportOldRevisionButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("ExportOldRevisionButton_Click")})-8";
            string temp = AppStrings.OverlayExportReport;
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp);
            // Exports old revision logs to Excel under an export overlay, then removes the loader.
            await VML.ExportToExcelViewModel.ExportOldRevisionLogsToExcel();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private void StatusColorsToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!VML.DoorViewModel.DoorViewHasErrors())
            {
                // Flips the status color setting.
                VML.DoorStatusViewModel.DisplayColors = !VML.DoorStatusViewModel.DisplayColors;
                // Items.Refresh rebuilds the grid's item view, so the rows already on screen pick
                // up the new color setting.
                VML.DoorPage.DoorsGrid.Items.Refresh();
            }
        }

        private void ProjectLevelError_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Throws on purpose, so the exception goes through the same log-and-flag path as
                // the other handlers.
                throw new Exception();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "ProjectLevelError_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void ApplicationLevelError_Click(object sender, RoutedEventArgs e)
        {
            // This exception is not caught here and leaves the click handler.
            throw new Exception();
        }

        public async void CreateDoorPackageFromDoor_Click(object sender, RoutedEventArgs e)
        {
            // The key is built outside the try, so the finally can remove it. When the door view
            // has errors, the key is removed without having been added.
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("CreateDoorPackageFromDoor_Click")})-11";
            try
            {
                if (!VML.DoorViewModel.DoorViewHasErrors())
                {
                    string temp = AppStrings.LoadSystemCodes;
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, temp, ActivitySeverity.Low);
                    // The door package is created from the current selection, with the main window
                    // passed as owner.
                    await VML.DoorPackageViewModel.CreateDoorPackageFromSelected(VML.MainWindow);
                }

            }
            catch (Exception exc)
            {
                Logger.Error(exc, "CreateDoorPackageFromDoor_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                VML.LoaderViewModel.Remove(loaderKey);
            }
        }

        private  void ResetScreensButton_Click(object sender, RoutedEventArgs e)
        {
            if (!VML.DoorViewModel.DoorViewHasErrors())
            {
                {
                    var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("ResetScreensButton_Click")}";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.OverlayResetScreens);
                    // ScreenApplied is cleared before the door page's own reset handler runs.
                    VML.ScreensViewModel.ScreenApplied = false;
                     (VML.NavigationViewModel.DoorPageBundle.Page as DoorPage).btnResetClick(sender, e);
                    // The loader removal is queued at Background dispatcher priority rather than
                    // run at once, so it waits behind higher-priority dispatcher work.
                    MBWorker.InvokeAsyncDispatcher(System.Windows.Threading.DispatcherPriority.Background,
                        () =>VML.LoaderViewModel.Remove(loaderKey));
                }
            }
        }

        private async void BtnRevisionSelected_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("BtnRevisionSelected_Click")})-12";
            try
            {
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.Revision, ActivitySeverity.High);
                // Only a null SelectedDoors is rejected. An empty selection still loads and
                // navigates.
                if (VML.DoorViewModel.SelectedDoors != null)
                {
                    VML.DoorViewModel.CacheFilters();
                    // Loads revisions for the selected doors, then builds and opens the revision
                    // page in the same order as OnRevisionClick.
                    await VML.RevisionViewModel.LoadRevisionForSelectedDoors();
                    RevisionPage revisionPage = new RevisionPage();
                    VML.NavigationViewModel.SetMainPage(BreadCrumbEnum.RevisionPage, revisionPage);
                    VML.NavigationViewModel.LoadPage(BreadCrumbEnum.RevisionPage);
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "BtnRevisionSelected_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                // finally removes the loader whether loading succeeds or is logged as an error.
                VML.LoaderViewModel.Remove(loaderKey);
            }
        }


        private async void UploadProjectDocument_click(object sender, RoutedEventArgs e)
        {
            // The window is created before the documents are fetched, and shown modally after the
            // fetch completes.
            var projectDocumentChildWindow = new ProjectDocumentChildWindow();
            await VML.ProjectDocumentViewModel.GetProjectDocuments();
            projectDocumentChildWindow.ShowDialog(VML.MainWindow);
        }

        public async void OnProjectDocumentDoor(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("OnProjectDocumentDoor")}";
            VML.LoaderViewModel.Add(loaderKey);
            // Documents are fetched by project id before the flyout is created.
            await VML.DoorProjectDocumentFlyoutViewModel.GetProjectDocumentsByProjectId();
            var doorProjectDocumentFlyout = new DoorProjectDocumentFlyout();
            VML.FlyoutsViewModel.Header = AppStrings.ProjectDocument;
            // Unlike ViewUsersButton_Click, the flyout is shown with false instead of a number.
            VML.FlyoutsViewModel.ShowFlyout(doorProjectDocumentFlyout, false);
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void OnViewProjectDocumentDoor(object sender, RoutedEventArgs e)
        {
            var viewDoorProjectDocumentFlyout = new ViewDoorProjectDocumentFlyout();
            // Any open flyout is hidden before the documents for the selected door are loaded and
            // the new flyout is shown.
            VML.FlyoutsViewModel.HideFlyout();
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("OnViewProjectDocumentDoor")}";
            VML.LoaderViewModel.Add(loaderKey);
            // Fetches documents by the selected door's id, then sets the header before showing the
            // flyout.
            await VML.DoorProjectDocumentFlyoutViewModel.GetProjectDocumentsBySelectedDoorId();
            VML.FlyoutsViewModel.Header = AppStrings.ProjectDocument;
            VML.FlyoutsViewModel.ShowFlyout(viewDoorProjectDocumentFlyout, false);
            VML.LoaderViewModel.Remove(loaderKey);
        }

        public void ShowHideQtyColumns_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the quantity fields through the door view model.
            VML.DoorViewModel.HideUnhideQtyFields();
        }
        /// <summary>
        /// Resolves a dotted property path by reflection. For example, "H3.Content" reads door.H3,
        /// then its Content. An unknown name or a null along the way yields null.
        /// </summary>
        private object GetPropertyValue(object objectWithField, string field)
        {
            // Each segment is looked up on the runtime type of the current object, not on a
            // declared type.
            var fields = field.Split('.');
            var obj = objectWithField;
            foreach (var f in fields)
            {
                if (obj == null)
                    return null;

                var propInfo = obj.GetType().GetProperty(f);
                // A missing property makes obj null, and the next iteration then returns null.
                obj = propInfo?.GetValue(obj);
            }

            return obj;
        }
        /// <summary>
        /// Hides every door grid column whose bound path is null or empty on every door. Columns
        /// are scanned one after another, one background task per column, and no column is ever
        /// made visible again.
        /// </summary>
        public async void HideEmptyColumns_Click(object sender, RoutedEventArgs e)
        {
            foreach (var column in VML.DoorPage.DoorsGrid.Columns)
            {
                if (column is not null)
                {
                    bool isEmpty = true;
                    // Concatenating string.Empty turns a null SortMemberPath into "", so
                    // propertyPath is never null.
                    string propertyPath = column.SortMemberPath + string.Empty ?? string.Empty;
                    
                    // The scan runs off the UI thread. After the await, isEmpty is read back on
                    // the UI thread before the column is changed.
                    await Task.Run(()=> {
                        try
                        {
                            // The grid's ItemsSource, read from the view model because the grid
                            // belongs to the UI thread.
                            if (VML.DoorViewModel.Doors?.ToList() is { } doorList)
                            {
                                // The loop stops at the first door whose value is non-null with a
                                // non-empty ToString, so the column counts as used.
                                foreach (var door in doorList)
                                {
                                    var value = GetPropertyValue(door, propertyPath);
                                    if(value != null && value.ToString() != string.Empty)
                                    {
                                        isEmpty = false;
                                        break;
                                    }
                                }

                            } 
                        }
                        catch(InvalidCastException) {}   
                    });
                    if (isEmpty)
                    {
                        
                        // Hidden keeps the column's layout slot, unlike Collapsed. Columns found
                        // non-empty are left as they are.
                        column.Visibility = Visibility.Hidden;
                        continue;
                    }
                }
            }
        }

        private void ApplyHardwarePackage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The extended bundles flyout receives the main window as a constructor argument.
                var bundlesFlyoutExtended = new BundlesFlyoutExtended(VML.MainWindow);
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(bundlesFlyoutExtended, AppStrings.Hardware_Bundles_Flyout_Header);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "ApplyHardwarePackage_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void ImportDoors_Click(object sender, RoutedEventArgs e)
        {
            // The importer view model is created on the first click.
            if (VML.ExcelImporterViewModel == null)
            {
                VML.ExcelImporterViewModel = new ExcelImporterViewModel();
            }
            // Each click reuses the same view model instance and opens the importer over the main
            // window.
            VML.ExcelImporterViewModel.Open(VML.MainWindow);
        }

        private async void CheckDuplicateDoorNo_OnClick(object sender, RoutedEventArgs e)
        {
            var duplicateDoorNoDetailsFlyout = new DuplicateDoorNumbersFlyoutExtended();
            // The flag is set before the flyout is shown.
            VML.DuplicateDoorNumberFlyoutViewModel.HasOpenedDoorNoDuplicateFlyout = true;
            VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(duplicateDoorNoDetailsFlyout, AppStrings.DuplicateDoorNumberFlyoutHeader);
        }

        private void ResetSortingButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets the sorting on the door view model.
            VML.DoorViewModel.ResetSorting();
        }

        private void AdjustHeadersButtonByContent_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as AdjustHeadersButton_Click, but for the content-based header callback:
            // it must be assigned and the door view must have no errors.
            if (VML.MenuControlViewModel.AdjustHeaderButtonByContentClik != null && !VML.DoorViewModel.DoorViewHasErrors())
            {
                VML.MenuControlViewModel.AdjustHeaderButtonByContentClik(e);
            }
        }

        private async void DeleteProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Only admin users reach the confirmation box, and the project is deleted only on Yes.
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                MessageBoxResult result = MessageBox.Show(AppStrings.DeleteProjectMessageContent, AppStrings.DeleteProjectMessageHeader, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    await VML.ProjectViewModel.DeleteCurrentProject();
                }
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        private void BtnOpenRevitTools_Click(object sender, RoutedEventArgs e)
        {
            RevitToolsChildWindow revitToolsChildWindow = new RevitToolsChildWindow();
            // The window is stored on VML before the tools environment is initialised, and shown
            // modally after that.
            VML.RevitToolsChildWindow = revitToolsChildWindow;
            VML.RevitViewModel.InitRevitToolsWindowEnv();
            revitToolsChildWindow.ShowDialog(VML.MainWindow);
        }

        private async void ViewScreensWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // Opening the screens editor is left entirely to its view model, with no loader here.
            await VML.ScreensEditorViewModel.OpenScreensEditor(VML.MainWindow);
        }

        private void BtnOpenIFCTools_Click(object sender, RoutedEventArgs e)
        {
            IFCToolsChildWindow iFCToolsChildWindow = new IFCToolsChildWindow();
            // Same order as the other tools window: store the window on VML, initialise the
            // environment, then show it modally.
            VML.IFCToolsChildWindow = iFCToolsChildWindow;
            VML.IFCViewModel.InitIfcToolsWindowEnv();
            iFCToolsChildWindow.ShowDialog(VML.MainWindow);
        }

        private async void UnusedProjectcodeRemove_click(object sender, RoutedEventArgs e)
        {
            string temp = AppStrings.UnusedProjectCodes;
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("UnusedProjectcodeRemove_click")})-13";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp);
            // Removes unused project codes under a loader.
            await VML.ProjectCodeViewModel.UnusedProjectcodeRemove();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void ExportDoorsToExcel(object sender, RoutedEventArgs e)
        {
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("ExportDoorsToExcel")})-14";
            string temp = AppStrings.OverlayExportReport;
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp);
            // The grid's columns are exported, with the AttachedProjectDocumentList column
            // excluded by name.
            await VML.ExportToExcelViewModel.ExportToExcel(VML.DoorPage.DoorsGrid, new List<string> { nameof(Door.AttachedProjectDocumentList) });
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the door search on the door view model.
            VML.DoorViewModel.SearchOnDoors();
        }

        private void BtnExportToTSM_Click(object sender, RoutedEventArgs e)
        {
            // This handler is synchronous, so the loader stays up through the save dialog and the
            // whole write.
            string temp = AppStrings.GeneratingReport;
            var loaderKey = $"{GetType().Name}-({CommonHelper.GetCallerName("BtnExportToTSM_Click")})-15";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, temp);

            try
            {

                var saveFileDialog = new Microsoft.Win32.SaveFileDialog { DefaultExt = ".tsm", Filter = "TSM Files|*.tsm" };
                var result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    // The output is UTF-8, and FileMode.Create overwrites an existing file.
                    using (var sw = new StreamWriter(new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite), Encoding.UTF8))
                    {
                        // Two header lines come first, followed by one section per exported door.
                        sw.WriteLine("VERSJON 1");
                        sw.WriteLine("TSM Export");

                        // Running section number. It increases once per written section, including
                        // the extra "X" section, so the numbers stay consecutive across doors.
                        int ID = 1;
                        // Doors are read from DoorsView, and each item is cast to Door.
                        foreach (Door door in VML.DoorViewModel.DoorsView)
                        {
                            // Doors without H3 content are skipped entirely and use up no ID.
                            if (!string.IsNullOrEmpty(door.H3?.Content))
                            {
                                var d10SplittedValues = door.D10?.Split('-');
                                // D10 must split on '-' into exactly two parts. The first
                                // character of each part is dropped. For example, "A30-B35" gives
                                // FireClass "30" and RWClass "35", while "A30" or "A-B-C" give
                                // empty values for both.
                                string FireClass = d10SplittedValues != null && d10SplittedValues.Length == 2 && !string.IsNullOrEmpty(d10SplittedValues[0]) && d10SplittedValues[0].Length >= 1 ? d10SplittedValues[0].Substring(1) : string.Empty;
                                string RWClass = d10SplittedValues != null && d10SplittedValues.Length == 2 && !string.IsNullOrEmpty(d10SplittedValues[1]) && d10SplittedValues[1].Length >= 1 ? d10SplittedValues[1].Substring(1) : string.Empty;

                                // The section line is "#ID;DoorNo;FireClass;RWClass". The "##"
                                // lines that follow list the optional parts, written only when
                                // their content is non-empty.
                                sw.WriteLine("#" + ID + ";" + door.DoorNo + ";" + FireClass + ";" + RWClass);
                                if (!string.IsNullOrEmpty(door.H1?.Content))
                                {
                                    sw.WriteLine("##" + door.H1.Content + ",TrioVing;12050;");
                                }

                                if (!string.IsNullOrEmpty(door.H31?.Content))
                                {
                                    sw.WriteLine("##" + door.H31.Content + ",TrioVing;12010;" + door.H31.Surf);
                                }

                                if (!string.IsNullOrEmpty(door.H25?.Content))
                                {
                                    sw.WriteLine("##" + door.H25.Content + ",TrioVing;12080;");
                                }
                                if (!string.IsNullOrEmpty(door.H29?.Content))
                                {
                                    sw.WriteLine("##" + door.H29.Content + ",TrioVing;12080;");
                                }
                                if (!string.IsNullOrEmpty(door.H32?.Content))
                                {
                                    sw.WriteLine("##" + door.H32.Content + ",TrioVing;12200;");
                                }
                                // The "###" line closes the section with the H3 content, the same
                                // ID and door fields, including null RoomType content as an empty
                                // value. The double ";;" leaves one field blank.
                                sw.WriteLine("###" + door.H3.Content + ";" + ID + ";" + door.DoorNo + ";" + door.RoomType?.Content + ";" + door.DoorId + ";" + door.H3.Surf + ";;" + door.LR + ";" + door.DoorQty + ";" + door.Building + ";" + door.Floor);
                                ID++;

                                // A door with H19 content gets a second section. It has the next
                                // ID, the door number suffixed with "X" and the same fire and RW
                                // classes, and H5 is its only optional "##" line.
                                if (!string.IsNullOrEmpty(door.H19?.Content))
                                {
                                    sw.WriteLine("#" + ID + ";" + door.DoorNo + "X;" + FireClass + ";" + RWClass);
                                    if (!string.IsNullOrEmpty(door.H5?.Content))
                                    {
                                        sw.WriteLine("##" + door.H5.Content + ",TrioVing;12050;");
                                    }
                                    sw.WriteLine("###" + door.H19.Content + ";" + ID + ";" + door.DoorNo + "X;" + door.RoomType?.Content + ";" + door.DoorId + ";" + door.H19.Surf + ";;" + door.LR + ";" + door.DoorQty + ";" + door.Building + ";" + door.Floor);
                                    ID++;
                                }
                            }
                        }
                    }
                }
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                // Any failure removes the loader and shows the generic report error. A partly
                // written file is left in place.
                VML.LoaderViewModel.Remove(loaderKey);
                MessageBox.Show(AppStrings.ReportGenerationFailed, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Signs in to an external service with the OIDC authorization code flow, then opens the
        /// sync child window using the token.
        /// </summary>
        private async void SyncDrofus_click(object sender, RoutedEventArgs e)
        {
            var discovery = await IdentityServerHelper.GetDiscoveryDocument("https://ids-db2.drofus.com");

            var options = new OidcClientOptions
            {
                Authority = "https://ids-db2.drofus.com",
                ClientId = "<client-id>",
                Scope = "drofus-api",
                RedirectUri = "http://localhost:8888/landing",
                ClientSecret = "<client-secret>"
            };

            var client = new OidcClient(options);
            // PrepareLoginAsync builds the login URL and the PKCE code verifier. The same state
            // object must be used when the code is exchanged below.
            var authorizeState = await client.PrepareLoginAsync();

            var webview = new MBWebView(AppStrings.DrofusWebViewTitle, 500, 650);
            // The web view shows the login page and returns the query from the redirect to
            // RedirectUri. An empty result means no redirect was captured.
            var RedirectQuery = webview.ShowGetRedirectQuery(authorizeState.StartUrl, options.RedirectUri, VML.MainWindow);

            if (!string.IsNullOrEmpty(RedirectQuery))
            {
                // The code taken from the redirect query is exchanged at the discovery token
                // endpoint, together with the client credentials and the matching code verifier.
                VML.DrofusViewModel.accessToken = await IdentityServerHelper.GetTokenFromRedirectUrl(
                    RedirectQuery,
                    "code",
                    new AuthorizationCodeTokenRequest
                    {
                        Address = discovery.TokenEndpoint,
                        ClientId = options.ClientId,
                        ClientSecret = options.ClientSecret,
                        RedirectUri = options.RedirectUri,
                        CodeVerifier = authorizeState.CodeVerifier
                    });

                // An empty token is treated as a failed login, in the same way as an empty
                // redirect query below.
                if (string.IsNullOrEmpty(VML.DrofusViewModel.accessToken))
                {
                    System.Windows.MessageBox.Show(AppStrings.DrofusLogInError, AppStrings.Error, MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                else
                {
                    DrofusSyncChildWindow drofusSyncChildWindow = new DrofusSyncChildWindow();
                    // The child window is stored on VML before the environment is initialised, and
                    // shown modally only once that has run.
                    VML.DrofusChildWindow = drofusSyncChildWindow;
                    VML.DrofusViewModel.InitDrofusToolsWindowEnv();
                    drofusSyncChildWindow.ShowDialog(VML.MainWindow);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(AppStrings.DrofusLogInError, AppStrings.Error, MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
    }
}
