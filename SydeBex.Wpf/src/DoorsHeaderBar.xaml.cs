using SydeBex.Wpf.ViewModel.Filtering;
using NPOI.SS.Formula.Functions;
using System;
using System.Windows;
using System.Windows.Controls;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.View;
using Microsoft.ApplicationInsights;
using SydeBex.Wpf.ViewModel;
using SydeBex.Wpf.Utils;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for DoorsHeaderBar.xaml
    /// </summary>
    public partial class DoorsHeaderBar : BaseUserControl
    {
        public DoorsHeaderBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks the setup flyout from the field being edited; any field other than Status, HB or
        /// DoorBundle falls through to the project code check.
        /// </summary>
        private async void btn1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //If we are on status field and clicking on change filter button then show the edit status flyout
                if (VML.DoorViewModel.EditingField == "Status")
                {
                    DoorStatusFlyout statuscontrol = new DoorStatusFlyout();
                    FlyoutStateViewModel.ValidateAndShowFlyout(statuscontrol, AppStrings.StatusFieldSetup, false);

                }//If we are on hardware bundle field and clicking on change filter button then show the edit hardware bundle flyout
                else if (VML.DoorViewModel.EditingField == "HB")
                {
                    // The hardware bundle flyout is the only one here that is given the main
                    // window.
                    BundlesFlyoutExtended bundleControl = new BundlesFlyoutExtended(VML.MainWindow);
                    FlyoutStateViewModel.ValidateAndShowExtendedFlyout(bundleControl, AppStrings.Hardware_Bundles_Flyout_Header);

                } //If we are on door bundle field and clicking on change filter button then show the edit door package flyout
                else if (VML.DoorViewModel.EditingField == "DoorBundle")
                {
                    DoorPackageFlyoutExtended doorpackagecontrol = new DoorPackageFlyoutExtended();
                    FlyoutStateViewModel.ValidateAndShowExtendedFlyout(doorpackagecontrol, AppStrings.DoorPackage);

                } else
                {
                    // Read before the package and pivot flags are cleared below.
                    bool selectedFieldHasCode = VML.ProjectCodeViewModel.IsSelectedFieldHasCode();
                    // These flags are reset so the project code flyout is not treated as opened
                    // from a package, bundle or pivot view.
                    HardwareBundleViewModel.FromHardwarePackage = false;
                    HardwareBundleViewModel.FromHardwarePackageAdd = false;
                    VML.DoorPackageViewModel.FromDoorPackage = false;
                    DoorPivotFlyoutViewModel.FromDoorPivotView = false;
                    DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;

                    //If we are on project code field and clicking on change filter button then show the edit project code flyout
                    if (selectedFieldHasCode)
                    {
                        ProjectCodesFlyout projectCodesFlyout = new ProjectCodesFlyout();
                        FlyoutStateViewModel.ValidateAndShowExtendedFlyout(projectCodesFlyout, AppStrings.ProjectSystemCodeHeader);
                    }

                }
            }
            catch (Exception err)
            {
                // Errors are logged and raised as a project-level error instead of escaping the
                // async void handler.
                Logger.Error(err, nameof(btn1_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void BtnRerender_Click(object sender, RoutedEventArgs e)
        {
            VML.DoorViewModel.RerenderDoorsGrid();
        }

        /// <summary>
        /// Remove all filters and sortings and refesh the module
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            VML.FilterViewModel.RemoveFilters();
            VML.DoorViewModel.IsGridInEditMode = false;
            VML.DoorViewModel.Grouped = false;

            VML.DoorViewModel.ResetSorting();
            // Needs a current project; a null CurrentProject throws here, and no catch is present
            // in this handler.
            await VML.DoorViewModel.GetAllDoors(VML.ProjectViewModel.CurrentProject.Id);

            // Runs only after the fetch completes, so the grid redraws with the newly loaded
            // doors.
            VML.DoorPage.DoorsGrid.Items.Refresh();
        }
    }
}
