/*
 * Lists the fields of the current door in a pivot flyout and keeps the doors grid on the door page
 * in step with it. The command handler records this flyout as the previous page, hides it and
 * marks the pivot view as the origin. It then opens the status setup flyout or the project codes
 * flyout, depending on the field being edited. The selection handler finds the grid column whose
 * sort path matches the selected field, scrolls toward it and focuses that cell on the selected
 * row.
 */
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for doorPivotFlyout.xaml
    /// </summary>
    public partial class DoorPivotFlyout : BaseUserControl
    {
        #region Constructor
        public DoorPivotFlyout()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Private Methods
        #region Commands

        void ShowProjectSystemCodeDetail(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FlyoutsExtendedViewModel.PreviousPage = this;
                FlyoutsExtendedViewModel.HideFlyout();

                var currentField = DoorPivotFlyoutViewModel.CurrentDoorPivotField;
                // EditingField becomes null when no field is selected; the origin flags are still
                // set, but the check below then opens nothing.
                DoorPivotFlyoutViewModel.EditingField = currentField?.FieldHeader;

                // Runs before either flyout opens, so the opened flyout sees the pivot view as its
                // origin.
                SetFromPackage();

                if (currentField != null)
                {
                    // Status always gets its own setup flyout. Other fields open the code flyout
                    // only when the project's door structure has a same-named field with HasCode
                    // true; otherwise nothing opens.
                    if (DoorPivotFlyoutViewModel.EditingField.Equals("Status"))
                    {
                        var viewTemplate = new DoorStatusFlyout();
                        FlyoutStateViewModel.ValidateAndShowFlyout(viewTemplate, Properties.AppStrings.StatusFieldSetup, false);
                    }
                    else if (ProjectViewModel.CurrentProject.ProjectDoorStructure.Any(t => t.FieldName.Equals(DoorPivotFlyoutViewModel.EditingField) && t.HasCode == true))
                    {
                        var viewTemplate = new ProjectCodesFlyout();
                        FlyoutStateViewModel.ValidateAndShowExtendedFlyout(viewTemplate, Properties.AppStrings.ProjectSystemCodeHeader);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and raised as a project-level error flag rather than escaping
                // into command routing.
                Logger.Error(exception, "ShowProjectSystemCodeDetail");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Of these flags, only the pivot-view one is left set.
        /// </summary>
        private void SetFromPackage()
        {
            DoorPivotFlyoutViewModel.FromDoorPivotView = true;
            DoorPackageViewModel.FromDoorPackage = false;
            DoorViewModel.FromDoor = false;
            VML.HardwareBundleViewModel.FromHardwarePackage = false;
            VML.HardwareBundleViewModel.FromHardwarePackageAdd = false;
            VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
        }

        // OnSelectionChanged calculates index of selected field from the pivot and
        // sets the current cell in the grid to the corresponding field.
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentField = DoorPivotFlyoutViewModel.CurrentDoorPivotField;

            if (currentField != null)
            {
                var editingField = currentField.FieldHeader;
                var columns = VML.DoorPage.DoorsGrid.Columns;
                var column = columns.Where(x => x.SortMemberPath.Equals(editingField)).FirstOrDefault();

                if (column != null)
                {
                    var index = column.DisplayIndex;
                    var columnCount = columns.Count();

                    // Scrolls eight columns beyond the target in the direction of travel, clamped
                    // to the target at the ends. With 30 columns and a previous index of 5, field
                    // 12 gives 20; field 25 gives 25, since 33 is at least 30. Going back to field
                    // 6 gives 6, since -2 is at most 0.
                    if (column.DisplayIndex > DoorPivotFlyoutViewModel.NavigationIndex)
                    {
                        DoorPivotFlyoutViewModel.NavigationIndex = (index + 8) >= columnCount ? index : index + 8;
                    }
                    else
                    {
                        DoorPivotFlyoutViewModel.NavigationIndex = (index - 8) <= 0 ? index : index - 8;
                    }

                    // Refreshes layout so the scroll below works on measured columns.
                    VML.DoorPage.DoorsGrid.UpdateLayout();
                    VML.DoorPage.DoorsGrid.ScrollIntoView(DoorViewModel.CurrentDoor, columns[DoorPivotFlyoutViewModel.NavigationIndex]);
                    VML.DoorPage.DoorsGrid.Focus();
                    // Is null when the cell's content hasn't been generated, and then focus stays
                    // on the grid.
                    var cell = VML.DoorPage.DoorsGrid.Columns[column.DisplayIndex].GetCellContent(VML.DoorPage.DoorsGrid.SelectedItem)?.Parent as DataGridCell;

                    if (cell != null)
                    {
                        cell.Focus();
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
