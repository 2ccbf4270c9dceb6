/*
 * Code-behind for a WPF flyout that lists hardware packages and the detail rows of the current
 * package, passing user actions on to shared view models such as HardwareBundleViewModel.
 * Selecting packages copies them into HardwareBundleViewModel and makes the first one current.
 * Moving between cells of the detail grid records an EditingField string that the project-code
 * flyout and the cell edit flow work with. Most handlers put a keyed entry in LoaderViewModel
 * while they await the view model, then remove it. Failures are logged and flagged through
 * ErrorViewModel.ProjectLevelError instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.DialogForms;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBSeachTextBox;
using SydeBex.WpfControls.MBDataGrid;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    ///     Interaction logic for BundlesFlyoutExtended.xaml
    /// </summary>

    public partial class BundlesFlyoutExtended : BaseUserControl
    {
        #region Constructor

        /// <summary>
        /// Window that owns this flyout; the rename handler uses it as the owner of its text input
        /// dialog.
        /// </summary>
        public MBWindow ParentWindow { get; }

        public BundlesFlyoutExtended(MBWindow parentWindow)
        {
            // Runs before the try block, so this flag is cleared even if the rest of the setup
            // throws.
            VML.DoorViewModel.FromDoor = false;
            try
            {
                // Registers this instance on VML before the XAML is loaded, so other code can
                // reach the flyout through VML.BundlesFlyoutExtended.
                VML.BundlesFlyoutExtended = this;
                InitializeComponent();

                // Puts CollectionUtils.ResetFilter on the shared package view in place of whatever
                // filter was set on it before.
                HardwareBundleViewModel.HardwareCollectionView.Filter = CollectionUtils.ResetFilter;

                // The detail grid starts visible only when a current package already exists;
                // otherwise it appears on the first selection.
                if (HardwareBundleViewModel.CurrentHardwarePackage != null)
                {
                    detailgrid.Visibility = Visibility.Visible;
                }
                else
                {
                    detailgrid.Visibility = Visibility.Collapsed;
                }

                // Tells the search box to use HardwarePackageSearchable when matching packages.
                MBSearchTextBox.SearchableHelper = new HardwarePackageSearchable();
            }
            catch (Exception e1)
            {
                Logger.Error(e1, ".ctor");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

            // Assigned after the try/catch, so ParentWindow is set even when initialization
            // failed.
            ParentWindow = parentWindow;
        }

        #endregion

        #region Events

        /// <summary>
        /// The loader key joins the type name and the caller name. It is removed after the
        /// try/catch, so the spinner entry is cleared even when loading the details throws.
        /// </summary>
        private async void HardwarePackageViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            var loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            try
            {
                // SelectedItem is null when the selection is cleared; in that case the detail grid
                // keeps its visibility and no details are fetched.
                if ((HardwarePackage)((DataGrid)sender).SelectedItem != null)
                {
                    // Guards against the named element not being assigned yet when the event
                    // fires.
                    if (detailgrid != null)
                    {
                        detailgrid.Visibility = Visibility.Visible;
                    }

                    
                    HardwareBundleViewModel.GetHardwarePackageDetails();


                    e.Handled = true;
                }

                // Called for every selection change, including an empty selection.
                SetSelectedHardwarePackages();

            }
            catch (Exception error)
            {
                Logger.Error(error, "HardwarePackageViewSelectionChanged");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Copies the grid's multi-selection into the view model. For example, three selected rows
        /// give a list of three, and the first entry of SelectedItems becomes
        /// CurrentHardwarePackage. The cast throws if any selected item is not a HardwarePackage.
        /// </summary>
        private void SetSelectedHardwarePackages()
        {
            HardwareBundleViewModel.SelectedHardwarePackages =
                HardwarePackageList.SelectedItems.Cast<HardwarePackage>().ToList();

            // ToList does not return null, so only the count matters: an empty selection leaves
            // CurrentHardwarePackage unchanged.
            if (HardwareBundleViewModel.SelectedHardwarePackages != null &&
                HardwareBundleViewModel.SelectedHardwarePackages.Count > 0)
            {
                HardwareBundleViewModel.CurrentHardwarePackage = HardwareBundleViewModel.SelectedHardwarePackages.First();
            }
        }

        private void BundlesGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

        private void BtnAddHardware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The new detail values are prepared before the add flyout is created, so the
                // flyout opens on them.
                HardwareBundleViewModel.SetNewHardwareBundleDetails();

                BundleDetailsAddFlyoutExtended bundleDetailsAddFlyout = new BundleDetailsAddFlyoutExtended();
                FlyoutsExtendedViewModel.Header = AppStrings.AddHardwarePackageDetails;
                // ShowFlyoutLayered opens the add flyout on top of this one and does not replace
                // it.
                FlyoutsExtendedViewModel.ShowFlyoutLayered(bundleDetailsAddFlyout);
             }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnAddHardware_Click");
                var message = ex.Message;
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void MBFExtended_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private async void BtnSaveHardware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlaySaveHardwarePackageDetail);
                await HardwareBundleViewModel.SaveHardwareBundleDetails();
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnSaveHardware_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }

        private async void BtnDeletHardware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks for confirmation first; the loader entry and the delete run only when the
                // user answers Yes.
                if (MessageBox.Show(AppStrings.DeleteHardwarePackageDetailMessage, AppStrings.DeleteHardwarePackageDetailMessageHeader, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-2";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayDeleteHardwarePackageDetail);
                    await HardwareBundleViewModel.DeleteHardwareBundleDetails();
                    VML.LoaderViewModel.Remove(loaderKey);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnDeletHardware_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }

        private async void BtnRemoveHardwareClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The loader entry is added after the Yes answer and removed after both branches
                // below. If there is no current project, nothing is removed and no message is
                // shown.
                if (MessageBox.Show(AppStrings.DeleteHardwarePackageMessage, AppStrings.DeleteHardwarePackageMessageHeader,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-3";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayDeleteHardwarePackage);

                    if (VML.ProjectViewModel.CurrentProject != null)
                    {
                        // A package still attached to doors is not removed; the user gets an
                        // explanation instead.
                        if (HardwareBundleViewModel.CurrentPackageHasDoors() == false)
                        {
                            await HardwareBundleViewModel.RemoveSelectedHardwareBundle();
                        }
                        else
                        {
                            MessageBox.Show(AppStrings.DeletePackageAttachedErrorMessage, AppStrings.DeleteHardwarePackageMessageHeader,
                            MessageBoxButton.OK);
                        }
                    }

                    VML.LoaderViewModel.Remove(loaderKey);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnRemoveHardwareClick");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }
        private void PreparingHardwareBundleForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            try
            {
                // Records which field is about to be edited before the cell enters edit mode.
                SetEditingField(sender);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "PreparingHardwareBundleForEdit");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Builds EditingField as "FieldName.Property" from the current row and column. For
        /// example, row FieldName "Hinge" with SortMemberPath "Hardware.Qty" splits into two parts
        /// and gives "Hinge.Qty". A path of "Content" gives "Hinge.Content". A path with three
        /// parts falls to the else branch and uses only its first part. If the sender is not an
        /// MBDataGrid or the row is not a HardwarePackageDetails, the as-casts give null and the
        /// dereference throws; both callers catch and log this.
        /// </summary>
        private static void SetEditingField(object sender)
        {
            var dataGrid = sender as MBDataGrid;
            if (dataGrid.CurrentCell.Column != null)
            {
                var fieldName = (dataGrid.CurrentCell.Item as HardwarePackageDetails).FieldName;
                var sortPath = dataGrid.CurrentCell.Column.SortMemberPath;

                // A column without a SortMemberPath leaves EditingField unchanged.
                if (sortPath != null)
                {
                    var splited = sortPath.Split('.');
                    if (splited.Length == 2)
                    {
                        HardwareBundleViewModel.EditingField = $"{fieldName}.{splited[1]}";
                    }
                    else
                    {
                        HardwareBundleViewModel.EditingField = $"{fieldName}.{splited[0]}";
                    }
                }
            }
        }

        private async void BtnApplyPackage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-4";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyHardwarePackage);
                // The flyout is hidden before the apply call is awaited, while the loader overlay
                // stays up until the call finishes.
                FlyoutsExtendedViewModel.HideFlyout();
                await HardwareBundleViewModel.ApplyCurrentPackageToSelectedDoor();
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnApplyPackage_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void BundleDetailsGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps EditingField in step with keyboard or mouse moves between cells, even when
                // no edit starts.
                SetEditingField(sender);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BundleDetailsGrid_CurrentCellChanged");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void ShowProjectSystemCodeDetail(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenHardwarePackageFlyout();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShowProjectSystemCodeDetail");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void OpenHardwarePackageFlyout()
        {
            // Does nothing unless the selected field has a code. Otherwise it hides the main
            // window's extended flyout, sets the header, and turns off field selection. It then
            // records this control as PreviousPage on FlyoutsExtendedViewModel before showing
            // ProjectCodesFlyout.
            if (HardwareBundleViewModel.IsSelectedFieldHasCode())
            {
                VML.MainWindow.MBFExtended.HideFlyout();

                HardwareBundleViewModel.SetCurrentHeader();

                ProjectCodesFlyoutViewModel.SelectableFields = false;

                FlyoutsExtendedViewModel.PreviousPage = this;
                ProjectCodesFlyout flyout = new ProjectCodesFlyout();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(flyout, AppStrings.ProjectSystemCodeHeader);
            }
        }

        /// <summary>
        /// Checks that Content and Qty stay paired before the edit is accepted. The row values come
        /// from CurrentHardwarePackageDetails.Hardware, not from the event's row. Each early return
        /// removes the loader entry itself, because the final Remove is never reached.
        /// </summary>
        private async void BundleDetailsGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-5";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyHardwarePackage);


            var hardware = HardwareBundleViewModel.CurrentHardwarePackageDetails.Hardware;
            var el = e.EditingElement as TextBox;

            var fieldchange = BundleDetailsGrid?.CurrentColumn?.SortMemberPath;
            // Clearing Content while Qty has a value is rejected. For example, with Qty 2, a blank
            // Content shows the error and Undo puts the text back.
            if (fieldchange != null && (fieldchange.Contains(".Content")))
            {
                if (string.IsNullOrWhiteSpace(el?.Text) && hardware.Qty.HasValue)
                {
                    MessageBox.Show(AppStrings.UpdateHardwareErrorContent, AppStrings.UpdateHardwareErrorHeader,
                        MessageBoxButton.OK);
                    el.Undo();
                    VML.LoaderViewModel.Remove(loaderKey);
                    return;
                }
            }
            // The same rule the other way round: Qty may not be cleared while Content is set.
            if (fieldchange != null && (fieldchange.Contains(".Qty")))
            {
                if (string.IsNullOrWhiteSpace(el?.Text) && hardware.Content != null)
                {
                    MessageBox.Show(AppStrings.UpdateHardwareErrorContent, AppStrings.UpdateHardwareErrorHeader,
                        MessageBoxButton.OK);
                    el.Undo();
                    VML.LoaderViewModel.Remove(loaderKey);
                    return;
                }
            }
            // This reads the model's Content, not el.Text. If Content has text and Qty is empty,
            // Qty defaults to 1.
            if (fieldchange != null && (fieldchange.Contains(".Content")))
            {
                if (hardware.Qty.HasValue == false && (string.IsNullOrWhiteSpace(hardware.Content) == false))
                {
                    hardware.Qty = 1;
                }
            }
            
            
            try
            {

                if (el != null)
                {
                    var newValue = el.Text;
                    // These origin flags are set just before the project-code call: the
                    // hardware-package origin is switched on and the door, pivot and package-add
                    // origins are switched off.
                    VML.DoorPackageViewModel.FromDoorPackage = false;
                    DoorPivotFlyoutViewModel.FromDoorPivotView = false;
                    DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;

                    HardwareBundleViewModel.FromHardwarePackage = true;
                    HardwareBundleViewModel.FromHardwarePackageAdd = false;


                    // Blank text creates no project code, so clearing a cell only goes through the
                    // checks above.
                    if (!string.IsNullOrWhiteSpace(newValue))
                        await VML.ProjectCodeViewModel.CreateProjectCodeFromCurrentField(newValue);
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BundleDetailsGrid_CellEditEnding");
                VML.ErrorViewModel.ProjectLevelError = true;
            }



            VML.LoaderViewModel.Remove(loaderKey);
        }

        private void BtnProjectCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenHardwarePackageFlyout();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnProjectCode_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled while the template is created and re-enabled after the
            // try/catch, so further clicks cannot start a second share in the meantime.
            ShareButton.IsEnabled = false;
            try
            {
                var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-6";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlaySharingHardwarePackage);
                await HardwarePackageTemplateViewModel.CreateHardwarePackageTemplate();
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShareButton_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

            ShareButton.IsEnabled = true;
        }

        private async void HardwarePackageList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //spinner is showing do not process anything else and even skip further processing
            if (VML.LoaderViewModel.ShowSpinner)
            {
                return;
            }

            try
            {
                if ((VML.DoorViewModel.SelectedDoors != null) && (VML.DoorViewModel.SelectedDoors.Count > 0))
                {
                    var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-7";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyHardwarePackage);
                    await HardwareBundleViewModel.ApplyCurrentPackageToSelectedDoor();
                    // Unlike the Apply button, this handler hides the flyout only after the apply
                    // call has finished.
                    FlyoutsExtendedViewModel.HideFlyout();
                    VML.LoaderViewModel.Remove(loaderKey);
                }
                else
                {
                    MessageBox.Show(AppStrings.ApplyHardwarePackageErrorContent,
                        AppStrings.ApplyHardwarePackageErrorHeader, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "HardwarePackageList_MouseDoubleClick");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void BtnRenameHardwareClick(object sender, RoutedEventArgs e)
        {
            // The key is built before the try block so the Remove after the catch can use it,
            // including when the dialog is cancelled and nothing was added.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-8";
            try
            {
                var dialog = new TextInputDialog(AppStrings.EnterNewPackageName, AppStrings.NewHardwarePackageName);
                // ShowDialog returns true only when the user confirms; false or null skips the
                // rename.
                if (dialog.ShowDialog(this.ParentWindow) == true)
                {
                    var newName = dialog.InputText;
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayRenameHardwarePackage);
                    await HardwareBundleViewModel.UpdateHardwarePackageName(newName);
                } 
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnRenameHardwareClick");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-9";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayExportReport);
            // The export button is disabled during the export and enabled again once the awaited
            // call returns.
            ExportToExcel.IsEnabled = false;

            await ExportToExcelViewModel.ExportHardwarePackagesToExcel();

            ExportToExcel.IsEnabled = true;
            VML.LoaderViewModel.Remove(loaderKey);
        }

        #endregion
    }
}
