/*
 * Code-behind for a flyout that lists project codes for the field being edited on the doors grid,
 * and lets the user apply, create, edit or delete them. The constructor registers the control in
 * the shared VML locator and copies DoorViewModel.EditingField into the selected field. The grid's
 * Loaded event and the closing of the field dropdown both reset and reload the list through
 * ProjectCodesFlyoutViewModel. Applying, by button or by double-click, goes through
 * ApplyProjectCode, which sends the chosen code to the first caller whose flag is set. The
 * handlers show a keyed LoaderViewModel entry while they work, and their catch blocks log the
 * exception and raise ErrorViewModel.ProjectLevelError.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models.Searchables;
using static SydeBex.Wpf.ViewModel.VML;
using VML = SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Models;
using System;
using System.Windows.Controls;
using System.Windows;
using SydeBex.Wpf.Properties;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ProjectCodesFlyout.xaml
    /// </summary>
    public partial class ProjectCodesFlyout : BaseUserControl
    {
        public ProjectCodesFlyout()
        {
            this.InitializeComponent();
            // Other views reach this instance through VML.ProjectCodesFlyout, so it is published
            // as soon as the XAML is initialized.
            VML.ProjectCodesFlyout = this;
            // The code list is filtered by the field the door grid was editing when the flyout
            // opened, so the field is seeded here before any data loads.
            ProjectCodeViewModel.SelectedField = DoorViewModel.EditingField;
            MBSearchTextBox.SearchableHelper = new CodeDetailSearchable();
            // The search box applies FilterBySelectedField on top of its text search, so results
            // stay limited to the selected field.
            MBSearchTextBox.AdditionalFilter = ProjectCodesFlyoutViewModel.FilterBySelectedField;
        }

        /// <summary>
        /// Loaded from the grid's Loaded event; PrepareCodesList runs before LoadData so the list
        /// is reset before new data fills it. Failures are logged and raise the project-level
        /// error flag, and the spinner key is removed either way.
        /// </summary>
        public async void ShowCodes()
        {
            // The key joins the type name with the result of GetCallerName, so each handler gets
            // its own spinner entry that the finally block can remove.
            string loaderKey = $"{this.GetType().Name}_{CommonHelper.GetCallerName()}";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            try
            {
                ProjectCodesFlyoutViewModel.PrepareCodesList();
                await ProjectCodesFlyoutViewModel.LoadData();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                LoaderViewModel.Remove(loaderKey);
            }
        }

        /// <summary>
        /// Choosing a different field runs the same reset-then-load sequence as ShowCodes, so the
        /// list is rebuilt for the new field.
        /// </summary>
        private async void FieldSelection_DropDownClosed(object sender, EventArgs e)
        {
            string loaderKey = $"{this.GetType().Name}_{CommonHelper.GetCallerName()}";
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.Loading);
                ProjectCodesFlyoutViewModel.PrepareCodesList();
                await ProjectCodesFlyoutViewModel.LoadData();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private async void OnApplyProjectCode(object sender, RoutedEventArgs e)
        {
            string loaderMessage = AppStrings.OverlayApplyProjectCode;
            // The "-1" suffix keeps this API spinner apart from the "-2" delete key and from the
            // Loading key that ApplyProjectCode adds for itself.
            string loaderKey = $"{this.GetType().Name}-({CommonHelper.GetCallerName()})-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, loaderMessage);
            // A code is applied only when the grid has at least one writable column and the
            // current column is writable; otherwise the handler only removes its spinner.
            if (!DoorViewModel.AreAllColumnsReadOnly && !DoorViewModel.GetIsColumnReadOnly(VML.DoorPage.CurrentColumn))
            {
                DoorViewModel.IsGridInEditMode = false;
                // Grid edit mode is switched off and the pending cell edit is discarded before
                // codes are written to the rows.
                VML.DoorPage.DoorsGrid.CancelEdit();
                try
                {
                    var isApplied = await ApplyProjectCode();
                    // ApplyProjectCode returns true on every path that finishes, so the flyout
                    // hides whenever DoorViewModel.FromDoor is set, and the selected-doors branch
                    // sets that flag.
                    if (isApplied && DoorViewModel.FromDoor)
                    {
                        FlyoutsExtendedViewModel.HideFlyout();
                    }
                    LoaderViewModel.Remove(loaderKey);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Routes the selected code to one target, checked in this order: hardware package,
        /// hardware package add, door package, door package add, door pivot, then the selected
        /// doors. Only the first flag that is set is used, and a message box is shown when none is
        /// set and no door is selected. The apply button is disabled while this runs and is enabled
        /// again before each return.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ApplyProjectCode()
        {
            btnApplyProjectCode.IsEnabled = false;
            string loaderKey = $"{this.GetType().Name}_{CommonHelper.GetCallerName()}";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);

            object flyout = null;
            string flyoutHeaderString = string.Empty;

            // The package branches build the flyout to return to but show it only at the end,
            // after the spinner is removed and the button is re-enabled.
            if (HardwareBundleViewModel.FromHardwarePackage)
            {
                ProjectCodesFlyoutViewModel.AddCodeDetailToHardwarePackage();
                flyout = new BundlesFlyoutExtended(VML.MainWindow);
                flyoutHeaderString = AppStrings.Hardware_Bundles_Flyout_Header;
            }
            else if (HardwareBundleViewModel.FromHardwarePackageAdd)
            {
                // The add-to-hardware-package path hides this flyout and returns to the previous
                // one itself, so it cleans up and returns early.
                FlyoutsExtendedViewModel.HideFlyout();
                ProjectCodesFlyoutViewModel.AddCodeDetailToHardwarePackageDetailFields();
                FlyoutsExtendedViewModel.ShowPrevious();
                btnApplyProjectCode.IsEnabled = true;
                LoaderViewModel.Remove(loaderKey);
                return true;
            }
            else if (DoorPackageViewModel.FromDoorPackage)
            {
                ProjectCodesFlyoutViewModel.AddCodeDetailToDoorPackage(true);
                flyout = new DoorPackageFlyoutExtended();
                flyoutHeaderString = AppStrings.Door_Package_Flyout_Header;
            }
            else if (DoorPackageAddFlyoutViewModel.FromDoorPackageAdd)
            {
                ProjectCodesFlyoutViewModel.AddCodeDetailToDoorPackageAdd(true);
                flyout = new DoorPackageAddFlyout(false);
                flyoutHeaderString = AppStrings.Door_Package_Flyout_Header;
            }
            else if (DoorPivotFlyoutViewModel.FromDoorPivotView)
            {
                ProjectCodesFlyoutViewModel.AddCodeDetailToDoorPivot();
                // The pivot branch shows its flyout immediately through ValidateAndShowFlyout
                // rather than through the extended-flyout path at the end.
                FlyoutStateViewModel.ValidateAndShowFlyout(new DoorPivotFlyout(), AppStrings.DoorPivot_FlyoutHeader);
            }
            else if (DoorViewModel.SelectedDoors != null && DoorViewModel.SelectedDoors.Count > 0)
            {
                // Set before AddCodeDetail so OnApplyProjectCode sees it and hides the flyout.
                DoorViewModel.FromDoor = true;

                try
                {
                    bool addingCodes = await ProjectCodeViewModel.AddCodeDetail();
                    // The flyout is hidden only when AddCodeDetail reports that codes were added;
                    // a failure is logged here and is not passed to the caller.
                    if (addingCodes)
                    {
                        FlyoutsExtendedViewModel.HideFlyout();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
            else
            {
                MessageBox.Show(AppStrings.ApplyProjectCodeErrorContent,
                    AppStrings.ApplyProjectCodeErrorHeader, MessageBoxButton.OK);
            }
            btnApplyProjectCode.IsEnabled = true;
            LoaderViewModel.Remove(loaderKey);

            if (flyout != null)
            {
                // The flyout is cast to UserControl; each of the three types assigned above is
                // passed as an object.
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(flyout as UserControl, flyoutHeaderString);
                return true;
            }

            return true;
        }

        private async void OnDeleteProjectCode(object sender, RoutedEventArgs e)
        {
            string loaderMessage = AppStrings.OverlayApplyProjectCode;
            string loaderKey = $"{this.GetType().Name}-({CommonHelper.GetCallerName()})-2";
            // Uses High severity and the "-2" suffix so the delete spinner never shares a key with
            // the apply spinner.
            LoaderViewModel.Add(loaderKey, ActivityType.API, loaderMessage, ActivitySeverity.High);
            try
            {
                // Clears any earlier message so only an error from this delete is shown.
                ProjectCodeViewModel.ErrorMessage = string.Empty;
                await ProjectCodeViewModel.DeleteProjectCodeDetail();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private void OnEditProjectCode(object sender, RoutedEventArgs e)
        {
            try
            {
                ProjectCodeViewModel.ErrorMessage = string.Empty;
                // IsCreate is set before the update flyout is built, so one flyout serves both the
                // edit and the create modes.
                ProjectCodesFlyoutViewModel.IsCreate = false;
                ProjectCodeDetailUpdateFlyout projectCodeDetailUpdateFlyout = new ProjectCodeDetailUpdateFlyout();
                FlyoutsExtendedViewModel.Header = AppStrings.UpdateProjectCode;
                // Shown layered above this flyout rather than replacing it.
                FlyoutsExtendedViewModel.ShowFlyoutLayered(projectCodeDetailUpdateFlyout);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void OnCreateProjectCode(object sender, RoutedEventArgs e)
        {
            try
            {
                ProjectCodeViewModel.ErrorMessage = string.Empty;
                ProjectCodesFlyoutViewModel.IsCreate = true;
                ProjectCodeDetailUpdateFlyout projectCodeDetailUpdateFlyout = new ProjectCodeDetailUpdateFlyout();
                FlyoutsExtendedViewModel.Header = AppStrings.Create;
                FlyoutsExtendedViewModel.ShowFlyoutLayered(projectCodeDetailUpdateFlyout);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Changing the selection in either the dropdown or the list clears a stale error message.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearErrorMessage();
        }

        private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearErrorMessage();
        }

        private void ClearErrorMessage()
        {
            ProjectCodeViewModel.ErrorMessage = string.Empty;
        }

        private void dataGridCodeDetail_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // ShowCodes is async void and catches its own exceptions.
                ShowCodes();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void dataGridCodeDetail_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks are ignored while the spinner is showing, so a second apply cannot
            // start during a load or an apply.
            if (LoaderViewModel.ShowSpinner)
            {
                return;
            }

            // Uses the same writable-column check as OnApplyProjectCode but calls ApplyProjectCode
            // directly, with no API spinner and no FromDoor hide.
            if (!DoorViewModel.AreAllColumnsReadOnly && !DoorViewModel.GetIsColumnReadOnly(VML.DoorPage.CurrentColumn))
            {
                DoorViewModel.IsGridInEditMode = false;
                VML.DoorPage.DoorsGrid.CancelEdit();
                await ApplyProjectCode();
            }
        }
    }
}
