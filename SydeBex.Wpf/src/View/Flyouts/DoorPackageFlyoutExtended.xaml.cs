/*
 * Backs the door package flyout, wiring its list, details grid, search box and buttons to the
 * shared static view models for delete, apply, create, rename, share, export and project-code
 * entry. Long-running handlers share one pattern: build a loader key, add it to LoaderViewModel to
 * show the overlay, await the view model call, log any exception and set
 * ErrorViewModel.ProjectLevelError, then remove the same key. The list's selection feeds
 * DoorPackageViewModel's current package and details, which apply, delete and rename then act on.
 * The details grid's current cell sets DoorPackageViewModel.EditingField before a cell edit ends
 * and turns the typed text into a project code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows.Controls;
using SydeBex.WpfControls.MBSeachTextBox;
using System.Windows;
using SydeBex.WpfControls.MBFontAwsome;
using SydeBex.WpfControls.MBButton;
using System.Windows.Input;
using SydeBex.WpfControls.MBDataGrid;
using System.Windows.Threading;
using SydeBex.Wpf.View.DialogForms;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DoorPackageFlyoutExtended.xaml
    /// </summary>
    public partial class DoorPackageFlyoutExtended : BaseUserControl
    {
        #region CONSTRUCTORS AND OVERRIDES

        /// <summary>
        ///  Constructor used to init this Control
        /// </summary>
        public DoorPackageFlyoutExtended()
        {
            InitializeComponent();

            // Assigning a new predicate replaces whatever filter the shared
            // DoorPackageCollectionView already had, so the list's filtering is reset each time
            // this control is constructed.
            DoorPackageViewModel.DoorPackageCollectionView.Filter = new Predicate<Object>(CollectionUtils.ResetFilter);

            // The search box gets a door-package-specific searchable helper.
            this.MBSearchTextBox.SearchableHelper = new DoorPackageSearchable();
            // Clears the door-origin flag at construction; the cell-edit handler clears it again
            // along with the other origin flags.
            DoorViewModel.FromDoor = false;
        }

        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Called when OnDeleteDoorPackage method and its dependency already completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnDeleteDoorPackage(object sender, RoutedEventArgs e)
        {
            string overlayContent = AppStrings.OverlayDeleteDoorPackage;
            // The key is the type name, the text GetCallerName returns and a "-1" suffix; each
            // handler uses its own suffix, and the same string must be passed to Remove so the
            // right loader entry is cleared.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("OnDeleteDoorPackage") + ")-1";
            try
            {
                // Delete is the only handler here that registers its overlay with High severity;
                // the others use Low.
                LoaderViewModel.Add(loaderKey, ActivityType.API, overlayContent, ActivitySeverity.High);
                await DoorPackageViewModel.DeleteCurrentPackage();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnDeleteDoorPackage");
                ErrorViewModel.ProjectLevelError = true;
            }
            // Sits after the try/catch, so the loader is removed whether the delete succeeded or
            // threw, because every exception is caught above.
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Called when OnApplyDoorPackage method and its dependency already completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnApplyDoorPackage(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("OnApplyDoorPackage") + ")-2";
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyDoorPackage, ActivitySeverity.Low);
                // The flyout is hidden before the apply is awaited, so it closes while the apply
                // is still running; the double-click path instead hides it only after the apply
                // finishes.
                FlyoutsExtendedViewModel.HideFlyout();
                await DoorPackageViewModel.ApplyCurrentPackageToSelectedDoor();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnApplyDoorPackage");
                ErrorViewModel.ProjectLevelError = true;
            }
            // Unlike the other handlers, the loader removal is handed to
            // MBWorker.InvokeAsyncDispatcher with DispatcherPriority.Loaded instead of running
            // inline.
            MBWorker.InvokeAsyncDispatcher(DispatcherPriority.Loaded, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }

        /// <summary>
        /// Called when DoorPackageList_MouseDoubleClick method and its dependency already completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DoorPackageList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ///Add this so it will not call the method multiple times and will cause overlay to  repeat
            if (LoaderViewModel.ShowSpinner) return;

            // Only double-clicks whose original source is a TextBlock apply a package, so
            // double-clicks landing on other elements of the list do nothing.
            if (e.OriginalSource is TextBlock)
            {
                // Applying needs at least one selected door; a null or empty selection falls to
                // the message box instead.
                if (DoorViewModel.SelectedDoors != null && DoorViewModel.SelectedDoors.Count > 0)
                {
                    // This key uses an underscore and has no numeric suffix, unlike the keys built
                    // by the button handlers.
                    string loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName("DoorPackageList_MouseDoubleClick");
                    LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low);
                    try
                    {
                        // The apply call runs on a worker through MBWorker.RunAsync, and the
                        // worker waits for it to finish. The flyout is hidden once RunAsync
                        // completes.
                        await MBWorker.RunAsync(() =>
                        {
                            // GetAwaiter().GetResult() blocks the worker thread until the apply
                            // task ends and rethrows the task's exception directly rather than
                            // wrapped in an AggregateException.
                            DoorPackageViewModel.ApplyCurrentPackageToSelectedDoor().GetAwaiter().GetResult();

                        });
                        // Reached only when the apply completes without throwing; on an exception
                        // the catch runs instead and the flyout stays open.
                        FlyoutsExtendedViewModel.HideFlyout();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "DoorPackageList_MouseDoubleClick");
                        ErrorViewModel.ProjectLevelError = true;
                    }
                    LoaderViewModel.Remove(loaderKey);
                }
                else
                {
                    // Shown when no doors are selected; no loader entry is added on this path.
                    MessageBox.Show(AppStrings.ApplyDoorPackageErrorContent, AppStrings.ApplyDoorPackageErrorHeader, MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Create a door package from the selected door
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnCreateDoorPackage(object sender, RoutedEventArgs e)
        {
            string overlayContent = AppStrings.OverlayDeleteDoorPackage;
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("OnCreateDoorPackage") + ")-3";
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.API, overlayContent, ActivitySeverity.Low);
                await DoorPackageViewModel.CreateDoorPackageFromSelected(VML.MainWindow);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnCreateDoorPackage");
                ErrorViewModel.ProjectLevelError = true;
            }
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Show Project System Code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowProjectSystemCodeDetail(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless the selected field has a code; otherwise the flyout is
                // left as it is.
                if (DoorPackageViewModel.IsSelectedFieldHasCode())
                {
                    // Order matters here: the current extended flyout is hidden, the header is
                    // set, field selection is turned off and this control is recorded as
                    // PreviousPage before a new ProjectCodesFlyout is validated and shown.
                    VML.MainWindow.MBFExtended.HideFlyout();
                    DoorPackageViewModel.SetCurrentHeader();
                    ProjectCodesFlyoutViewModel.SelectableFields = false;
                    FlyoutsExtendedViewModel.PreviousPage = this;
                    ProjectCodesFlyout projCodes = new ProjectCodesFlyout();
                    FlyoutStateViewModel.ValidateAndShowExtendedFlyout(projCodes, AppStrings.ProjectSystemCodeHeader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShowProjectSystemCodeDetail");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Preparing Door Package Cell for Edit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreparingDoorPackageForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            try
            {
                MBDataGrid grid = sender as MBDataGrid;
                // A null column means there is no current cell, so EditingField keeps its previous
                // value.
                if (grid.CurrentCell.Column != null)
                {
                    // The grid rows are DoorPackageDetail items; the row's FieldHeader is looked
                    // up to get the field being edited.
                    string fieldHeader = (grid.CurrentCell.Item as DoorPackageDetail).FieldHeader;
                    DoorPackageViewModel.EditingField = DoorPackageViewModel.GetEditingField(fieldHeader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "PreparingDoorPackageForEdit");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// When cell changes on Door Package get field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoorPackageGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                MBDataGrid grid = sender as MBDataGrid;
                if (grid.CurrentCell.Column != null)
                {
                    // Same lookup as when a cell is prepared for edit, so EditingField follows the
                    // current cell both when it moves and when editing begins.
                    string fieldHeader = (grid.CurrentCell.Item as DoorPackageDetail).FieldHeader;
                    DoorPackageViewModel.EditingField = DoorPackageViewModel.GetEditingField(fieldHeader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DoorPackageGrid_CurrentCellChanged");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Called when PackageDetailsGrid_CellEditEnding method and its dependency already completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void PackageDetailsGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                // Only TextBox editing elements are handled; other editor types end their edit
                // without any project code work.
                TextBox tb = e.EditingElement as TextBox;
                if (tb != null)
                {
                    string newText = tb.Text;
                    // The origin flags are set so that only FromDoorPackage is true, marking this
                    // flyout as the source of the project code created below.
                    DoorViewModel.FromDoor = false;
                    DoorPackageViewModel.FromDoorPackage = true;
                    DoorPivotFlyoutViewModel.FromDoorPivotView = false;
                    HardwareBundleViewModel.FromHardwarePackage = false;
                    HardwareBundleViewModel.FromHardwarePackageAdd = false;
                    DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
                    // Null or empty text creates no project code, though the origin flags above
                    // are still set.
                    if (!string.IsNullOrEmpty(newText))
                    {
                        await ProjectCodeViewModel.CreateProjectCodeFromCurrentField(newText);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "PackageDetailsGrid_CellEditEnding");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Called when ShareButton_Click method and its dependency already completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while templates are created so repeated clicks cannot
            // start another run; it is re-enabled after either outcome.
            ShareButton.IsEnabled = false;
            string loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName("ShareButton_Click");
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low);
            try
            {
                await DoorPackageTemplateViewModel.CreateDoorPackageTemplates();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShareButton_Click");
                ErrorViewModel.ProjectLevelError = true;
            }
            ShareButton.IsEnabled = true;
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// On Door Package List Selection Changed
        /// set PackageDetails
        /// set SelectedDoorPackages
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoorPackageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The details for the current package are loaded first, then SelectedDoorPackages
                // is replaced with a new list holding every selected item.
                DoorPackageViewModel.LoadPackageDetailsFromCurrent();
                // Cast<DoorPackage> throws InvalidCastException if any selected item is not a
                // DoorPackage; the catch below logs that case.
                DoorPackageViewModel.SelectedDoorPackages = DoorPackageList.SelectedItems.Cast<DoorPackage>().ToList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DoorPackageList_SelectionChanged");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Show a new textbox dialog for user to enter new name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRenameDoorPackage(object sender, RoutedEventArgs e)
        {
            string overlayContent = AppStrings.OverlayDeleteDoorPackage;
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("OnRenameDoorPackage") + ")-4";
            try
            {
                TextInputDialog dialog = new TextInputDialog(AppStrings.EnterNewPackageName, AppStrings.NewDoorPackageName);
                // ShowDialog returns a nullable bool, so comparing with true treats both false and
                // null as a cancel and leaves the name unchanged.
                if (dialog.ShowDialog(VML.MainWindow) == true)
                {
                    string newDoorPackageName = dialog.InputText;
                    // The loader entry is added only after the user confirms, and
                    // UpdatePackageName is called without awaiting.
                    LoaderViewModel.Add(loaderKey, ActivityType.API, overlayContent, ActivitySeverity.Low);
                    DoorPackageViewModel.UpdatePackageName(newDoorPackageName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnRenameDoorPackage");
                ErrorViewModel.ProjectLevelError = true;
            }
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Export door package data to excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("ExportDataToExcel") + ")-5";
            // The loader is added before the export button is disabled, and both are undone after
            // the try/catch whatever the export's outcome.
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayExportReport, ActivitySeverity.Low);
            // The export button stays disabled until the export finishes, which prevents
            // overlapping exports. It is enabled again after either outcome.
            ExportButton.IsEnabled = false;
            try
            {
                // Runs the export through ExportToExcelViewModel; a failure is logged and flagged
                // at project level instead of being shown here.
                await ExportToExcelViewModel.ExportDoorPackagesToExcel();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ExportDataToExcel");
                ErrorViewModel.ProjectLevelError = true;
            }
            ExportButton.IsEnabled = true;
            LoaderViewModel.Remove(loaderKey);
        }
        #endregion PRIVATE METHODS
    }
}
