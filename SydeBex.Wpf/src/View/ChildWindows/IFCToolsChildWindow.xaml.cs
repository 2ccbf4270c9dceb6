/*
 * Code-behind for a child window that loads IFC tool content, imports door properties from a
 * chosen IFC file, and edits mappings, unique keys and project users, all through the shared
 * IFCViewModel. Each handler adds a busy entry to LoaderViewModel under a key built from the
 * window's type name, the caller name and a numeric suffix, awaits the view-model work, then
 * removes the entry with the same key. After loading, IsFileSelected is false; it becomes true
 * only after an import and the reload that follows both complete. Import chooses between two read
 * paths depending on whether the current project already has an IfcId.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for IFCToolsChildWindow.xaml
    /// </summary>
    public partial class IFCToolsChildWindow : MBWindow
    {

        /// <summary>
        /// Created in the constructor and named after the runtime type of the window.
        /// </summary>
        private Logger logger;

        /// <summary>
        /// Replaced with a new dialog on every import click.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog FileDialog;


        public IFCToolsChildWindow()
        {
            InitializeComponent();
            logger = new Logger(this.GetType().ToString());
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Add and Remove must get the identical string, or the busy entry stays registered;
            // the suffix separates this handler's entry from the other handlers'.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.IFCTools_LoadingIFCData, ActivitySeverity.Low);
            await IFCViewModel.LoadToolsWindowContent();
            // These are reset only after the content has loaded, so a selection or unique-key
            // change left in the shared view model does not carry into this opening.
            IFCViewModel.IsFileSelected = false;
            IFCViewModel.ChangedUniqueKey = null;

            LoaderViewModel.Remove(loaderKey);

        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void BtnImportFromIfcFile_Click(object sender, RoutedEventArgs e)
        {


            this.FileDialog = new System.Windows.Forms.OpenFileDialog();

            this.FileDialog.Filter = ConfigurationManager.AppSettings.Get("IFCFileTypes");
            this.FileDialog.Filter = "IFC files|*.ifc";
            // Everything below runs only on OK; a cancelled dialog adds no loader entry and
            // changes nothing.
            if (this.FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-2";

                LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_LoadingIFCData, ActivitySeverity.High);

                string fileName = this.FileDialog.FileName;
                // A name that fails the check skips the import, but the loader entry is still
                // removed below.
                if (this.IsValidFilename(fileName))
                {
                    try
                    {
                        //if ifcID in currentProject is not null then call reload
                        if (!String.IsNullOrEmpty(ProjectViewModel.CurrentProject.IfcId))
                        {
                            // A non-empty IfcId means the project was imported before, so the
                            // already-imported read path is used; Task.Run keeps the file read off
                            // the UI thread.
                            await Task.Run(() => IFCViewModel.ReadDoorPropertiesFromIfc_AlreadyImported(fileName));
                        }
                        else
                        {
                            await Task.Run(() => IFCViewModel.ReadDoorPropertiesFromIfc(fileName));
                        }

                        // Reloading after the read makes the window show the imported data.
                        await IFCViewModel.LoadToolsWindowContent();
                        IFCViewModel.IsFileSelected = true;
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and flagged here, so the loader removal below still
                        // runs and the error does not leave this async void handler.
                        Logger.Error(ex, nameof(BtnImportFromIfcFile_Click));
                        ErrorViewModel.ProjectLevelError = true;
                    }
                }
                // Reached on success, on a caught error and on an invalid file name alike.
                LoaderViewModel.Remove(loaderKey);

            }
        }

        /// <summary>
        /// Builds a regex character class from the escaped invalid path characters, so "[...]"
        /// matches if any one of them appears; an empty name has no match and returns true.
        /// </summary>
        private bool IsValidFilename(string fileName)
        {
            System.Text.RegularExpressions.Regex containsABadCharacter =
              new System.Text.RegularExpressions.Regex(
                "[" + System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidPathChars())) + "]");
            if (containsABadCharacter.IsMatch(fileName))
            {
                return false;
            }
            return true;
        }

        private async void ChkIsToExport_Checked(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-3";

            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.IFCTools_LoadingIFCData, ActivitySeverity.Low);

            // The `as` cast yields null when the Tag is not a ProjectViewMapping; the update is
            // then skipped but the loader entry is still removed.
            ProjectViewMapping mapping = ((CheckBox)sender).Tag as ProjectViewMapping; ;

            if (mapping != null)
            {
                await IFCViewModel.UpdateRevitProjectViewMapping(mapping);
            }

            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnDeleteMapping_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-4";

            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_DeletingMapping, ActivitySeverity.Low);

            // A Tag that is not a Mappingconfig gives null, which is passed to RemoveMapping
            // unchanged.
            Mappingconfig mappingconfigToBeDeleted = ((Button)sender).Tag as Mappingconfig;
            await IFCViewModel.RemoveMapping(mappingconfigToBeDeleted);
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnCreateBinding_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-5";

            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_CreatingMapping, ActivitySeverity.Low);

            await IFCViewModel.CreateMapping();
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnSetMappingAsUniqueKey_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-6";

            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_SettingUniqueKey, ActivitySeverity.Low);

            Mappingconfig mappingConfig = ((Button)sender).Tag as Mappingconfig;
            await IFCViewModel.TrySetMappingAsUnique(mappingConfig);
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnSyncFromRevit_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-7";

            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_SyncBusyOverlay, ActivitySeverity.High);

            // Doors are uploaded first, then the sync update is fetched with this window passed
            // along; the success message and Close come only after both awaits finish.
            await IFCViewModel.UploadDoors();

            await IFCViewModel.GetDoorSyncUpdateFromIfc(ProjectViewModel.CurrentProject.Id, this);
            MessageBox.Show("Successfully imported data.", "Success", MessageBoxButton.OK);
            LoaderViewModel.Remove(loaderKey);
            Close();
        }

        private async void ChkSyncIfcUser_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-7";

            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_SyncBusyOverlay, ActivitySeverity.Low);
            UserWrapperForIfc userWrapperForIfc = ((CheckBox)sender).Tag as UserWrapperForIfc; ;

            if (userWrapperForIfc != null)
            {
                // Only a value of true adds the user; false or null removes them.
                if (userWrapperForIfc.IsInIfc == true)
                {
                    await IFCViewModel.AddIfcProjectUser(userWrapperForIfc);
                }
                else
                {
                    await IFCViewModel.RemoveIfcProjectUser(userWrapperForIfc);
                }
            }

            LoaderViewModel.Remove(loaderKey);

        }
    }
}
