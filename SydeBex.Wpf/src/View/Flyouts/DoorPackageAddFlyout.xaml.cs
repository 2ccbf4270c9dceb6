/*
 * Lets the user add a door package by filling in a grid of package detail fields. Moving to a grid
 * cell or starting to edit it stores that row and its matching editing field in shared view
 * models. Ending a text edit resets the origin flags of other screens and creates a project code
 * from the entered text. A command opens the project codes flyout for fields that have codes, and
 * the add button saves the package under a loader overlay.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Helpers;
using SydeBex.WpfControls.MBDataGrid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DoorPackageAddFlyout.xaml
    /// </summary>
    public partial class DoorPackageAddFlyout : BaseUserControl
    {

        public DoorPackageAddFlyout(bool reInitialize = true)
        {
            // Passing false keeps whatever data the add-flyout view model already holds instead of
            // clearing it before the XAML loads.
            if (reInitialize)
            {
                DoorPackageAddFlyoutViewModel.ResetData();
            }
            InitializeComponent();
        }

        private async void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + 1;
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayAddDoorPackage, ActivitySeverity.High, false);
                // The form is cleared only when the add reports success; on a false result the
                // entered data is kept, though the flyout still closes in the finally block.
                if (await DoorPackageViewModel.AddDoorPackage())
                {
                    DoorPackageAddFlyoutViewModel.ResetData();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(AddButton_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                // These run even when the add throws, so the flyout closes and the loader
                // overlay clears.
                FlyoutsExtendedViewModel.HideFlyout();
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private void AddFieldButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ShowProjectSystemCodeDetail(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command needs both a selected row and an editing field that has a code;
                // otherwise it does nothing.
                if (PackageDetailsGrid.SelectedItem != null && DoorPackageAddFlyoutViewModel.IsSelectedFieldHasCode(DoorPackageAddFlyoutViewModel.EditingField))
                {
                    // The main window's extended flyout is hidden first, and the current header is
                    // stored, before the project codes flyout is built with non-selectable fields
                    // and shown under the system code header.
                    VML.MainWindow.MBFExtended.HideFlyout();
                    DoorPackageAddFlyoutViewModel.SetCurrentHeader();
                    ProjectCodesFlyoutViewModel.SelectableFields = false;
                    var projectCodesFlyout = new ProjectCodesFlyout();
                    FlyoutStateViewModel.ValidateAndShowExtendedFlyout(projectCodesFlyout, AppStrings.ProjectSystemCodeHeader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(ShowProjectSystemCodeDetail));
                ErrorViewModel.ProjectLevelError = true;
            }
        }
        private void PreparingDoorPackageForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            try
            {
                MBDataGrid DoorPackageGrid = sender as MBDataGrid;
                if (DoorPackageGrid.CurrentCell.Column != null)
                {
                    // This stores the same row and editing field as the current-cell handler, so
                    // the state is set whether the user moves to a cell or starts editing it
                    // directly.
                    DoorPackageViewModel.CurrentDoorPackageDetail = DoorPackageGrid.CurrentCell.Item as DoorPackageDetail;
                    var heading = (DoorPackageGrid.CurrentCell.Item as DoorPackageDetail).FieldHeader;
                    DoorPackageAddFlyoutViewModel.EditingField = DoorPackageViewModel.GetEditingField(heading);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(PreparingDoorPackageForEdit));
                ErrorViewModel.ProjectLevelError = true;
            }
        }
        private void DoorPackageGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                MBDataGrid DoorPackageGrid = sender as MBDataGrid;
                // CurrentCell.Column is null when no cell is current, and such changes leave the
                // stored row and field unchanged.
                if (DoorPackageGrid.CurrentCell.Column != null)
                {
                    DoorPackageViewModel.CurrentDoorPackageDetail = DoorPackageGrid.CurrentCell.Item as DoorPackageDetail;
                    var heading = (DoorPackageGrid.CurrentCell.Item as DoorPackageDetail).FieldHeader;
                    DoorPackageAddFlyoutViewModel.EditingField = DoorPackageViewModel.GetEditingField(heading);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(DoorPackageGrid_CurrentCellChanged));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void PackageDetailsGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                var textBox = e.EditingElement as TextBox;
                // Only text box editors are handled; edits made through any other editing element
                // are ignored.
                if (textBox != null)
                {
                    var textValue = textBox.Text;
                    // Of the origin flags set here, only FromDoorPackageAdd is left true when the
                    // project code is created below.
                    DoorViewModel.FromDoor = false;
                    DoorPackageViewModel.FromDoorPackage = false;
                    DoorPivotFlyoutViewModel.FromDoorPivotView = false;
                    HardwareBundleViewModel.FromHardwarePackage = false;
                    // Set FromHardwarePackageAdd to false, only hardware Bundle Page needs this
                    HardwareBundleViewModel.FromHardwarePackageAdd = false;
                    DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = true;
                    // An empty value creates no code, but the origin flags above have already been
                    // changed.
                    if (!string.IsNullOrEmpty(textValue))
                    {
                        await ProjectCodeViewModel.CreateProjectCodeFromCurrentField(textValue);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(PackageDetailsGrid_CellEditEnding));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void PackageDetailsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // While the loader spinner is showing, the double click is left unhandled; otherwise
            // it is marked handled so it is not routed further.
            if (LoaderViewModel.ShowSpinner)
            {
                return;
            }
            e.Handled = true;
        }
    }
}
