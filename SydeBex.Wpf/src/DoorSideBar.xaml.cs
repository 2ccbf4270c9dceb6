/*
 * Handles the clicks of the door page's side bar by forwarding each one to shared view models,
 * reached through VML or static view model classes. These handlers open flyouts, load revisions,
 * filter, group, reset screens and sorting, export the grid, or leave the project. Longer
 * operations add a key to the loader view model before the work and remove it afterwards, so a
 * busy overlay shows while they run. Handlers wrapped in try/catch log the exception and set the
 * project-level error flag instead of letting it escape the event. Many grid actions first check
 * DoorViewHasErrors and do nothing when it reports errors.
 */
namespace SydeBex.Wpf
{
    #region references

    using SydeBex.Wpf.Enums;
    using SydeBex.Wpf.Helpers;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Properties;
    using SydeBex.Wpf.Utils;
    using SydeBex.Wpf.View;
    using SydeBex.Wpf.View.ChildWindows;
    using SydeBex.Wpf.View.Flyouts;
    using SydeBex.Wpf.ViewModel;
    using SydeBex.Wpf.ViewModel.Filtering;
    using static SydeBex.Wpf.ViewModel.VML;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using GalroVik.API.Dto;


    #endregion

    /// <summary>
    ///   Interaction logic for DoorSideBar.xaml
    /// </summary>
    public partial class DoorSideBar
    {
        #region Constructors

        public DoorSideBar()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the filter flyout that RemoveFilterButton_Click creates most recently; each
        /// successful click replaces it with a new instance.
        /// </summary>
        public DoorFilterFlyout FilterRemovalFlyout { get; set; }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the menu control's visibility through the view model.
            MenuControlViewModel.ShowHideMenuControl();
        }

        private async void OnRevisionClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both the extended and the regular flyout layers are hidden before the revision
                // loads, so neither stays open over the revision page.
                FlyoutsExtendedViewModel.HideFlyout();
                VML.FlyoutsViewModel.HideFlyout();

                // The key joins the class name, the caller name and a numeric suffix; suffixes -1,
                // -2 and -3 tell apart keys built the same way in other handlers of this class.
                var loaderKey = $"{GetType().Name}-(" + CommonHelper.GetCallerName() + ")-1";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadRevision, ActivitySeverity.High);
                // Door filters are cached on the door view model before the revision is loaded for
                // the current project.
                VML.DoorViewModel.CacheFilters();
                // load revision
                await VML.RevisionViewModel.LoadRevision(VML.ProjectViewModel.CurrentProject.Id, true);
                VML.LoaderViewModel.Remove(loaderKey);
                // The key is rebuilt the same way after the API entry is removed, so a Loading
                // entry replaces it for the page switch.
                loaderKey = $"{GetType().Name}-(" + CommonHelper.GetCallerName() + ")-1";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.LoadRevision, ActivitySeverity.High);
                // Show Revision Page after that
                var revisionPage = new RevisionPage();
                // The page is registered under the RevisionPage breadcrumb before LoadPage
                // switches to that breadcrumb.
                VML.NavigationViewModel.SetMainPage(BreadCrumbEnum.RevisionPage, revisionPage);
                VML.NavigationViewModel.LoadPage(BreadCrumbEnum.RevisionPage);
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                // Failures are logged under the handler's name and shown through the project-level
                // error flag rather than rethrown.
                Logger.Error(ex, "OnRevisionClick");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            VML.DoorViewModel.SearchOnDoors();
        }

        public void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The bundles flyout is built with the main window and shown with the hardware
                // bundles header through ValidateAndShowExtendedFlyout.
                var view = new BundlesFlyoutExtended(VML.MainWindow);
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(view, AppStrings.Hardware_Bundles_Flyout_Header);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Button_Click_1");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        #region Events

        /// <summary>
        /// Leaving the project hides both flyout layers and navigates to the project list. It then
        /// clears the grid columns, removes the revision and drops the project and door hub
        /// notifications for the current project id.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            VML.FlyoutsViewModel.HideFlyout();
            FlyoutsExtendedViewModel.HideFlyout();
            VML.DoorPage.NavigateToProjects();
            VML.DoorPage.DoorsGrid.Columns.Clear();
            RemoveRevision();
            ProjectHub.UnregisterFromProjectNotifications(VML.ProjectViewModel.CurrentProject.Id);
            DoorHub.UnregisterFromDoorNotifications(VML.ProjectViewModel.CurrentProject.Id);
        }

        public async void BtnFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the door view reports errors, the click does nothing and no loader entry is
                // added.
                if (VML.DoorViewModel.DoorViewHasErrors() == false)
                {
                    // This key format joins the class name and the caller name with an underscore
                    // and has no numeric suffix.
                    var loaderKey = $"{GetType().Name}" + "_" + CommonHelper.GetCallerName();
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.Rendering);
                    // The loader entry stays until ShowFilter finishes for the door grid filter
                    // type.
                    await VML.FilterViewModel.ShowFilter(CurrentFilterType.DOOR_GRID);
                    VML.LoaderViewModel.Remove(loaderKey);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnFilter_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }
        private void BtnNewDoor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var flyout = new CreateDoorFlyout();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(flyout, AppStrings.Create_Door);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "BtnNewDoor_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void GroupButton_Click(object sender, RoutedEventArgs e)
        {
            if (VML.DoorViewModel.DoorViewHasErrors() == false)
            {
                var loaderKey = $"{GetType().Name}" + "_" + CommonHelper.GetCallerName();
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.GroupMessage, ActivitySeverity.High);
                // Grouping runs on the door page using its currently selected field.
                VML.DoorPage.GropBySelectedField();

                // The removal is handed to MBWorker.BeginInvokeDispatcher at Render priority
                // instead of running at once, so the overlay stays while the grouped grid is being
                // rendered.
                MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () => VML.LoaderViewModel.Remove(loaderKey));
            }
        }

        private void ClearGroupingButton_Click(object sender, RoutedEventArgs e)
        {
            if (VML.DoorViewModel.DoorViewHasErrors() == false)
            {
                var loaderKey = $"{GetType().Name}" + "_" + CommonHelper.GetCallerName();
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayPleaseWait, ActivitySeverity.High);
                VML.DoorPage.ClearGrouping();

                MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () => VML.LoaderViewModel.Remove(loaderKey));
            }
        }

        private async void ResetScreenFilterButton_Click(object sender, RoutedEventArgs e)
        {
            if (VML.DoorViewModel.DoorViewHasErrors() == false)
            {
                // ScreenApplied is set to false before the columns are rebuilt, marking that no
                // saved screen is applied.
                ScreensViewModel.ScreenApplied = false;

                var loaderKey = $"{GetType().Name}-(" + CommonHelper.GetCallerName() + ")-2";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayResetScreens, ActivitySeverity.High);
                // ResetScreen supplies the column set, and the grid is cleared and then refilled
                // with those columns in the order returned.
                var resetColumns = VML.DoorViewModel.ResetScreen();
                VML.DoorPage.DoorsGrid.Columns.Clear();
                foreach (var coulmn in resetColumns)
                {
                    VML.DoorPage.DoorsGrid.Columns.Add(coulmn);
                }
                MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () => VML.LoaderViewModel.Remove(loaderKey));
            }
        }

        public async void RemoveFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // With no door grid filters set, there is nothing to remove and the click does
            // nothing.
            if (VML.FilterViewModel.DoorGridFilterCount > 0)
            {
                var loaderKey = $"{GetType().Name}" + "_" + CommonHelper.GetCallerName();
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Rendering);

                try
                {
                    if (VML.DoorViewModel.DoorViewHasErrors() == false)
                    {
                        // LoadFilters runs through MBWorker.RunAsync and is awaited, so the
                        // filters are loaded before the flyout that lists them is created.
                        await MBWorker.RunAsync(() => DoorFilterFlyoutViewModel.LoadFilters());

                        // A new flyout is created on each click and kept in FilterRemovalFlyout
                        // before ShowAllFilters displays it.
                        FilterRemovalFlyout = new DoorFilterFlyout();
                        DoorFilterFlyoutViewModel.ShowAllFilters(FilterRemovalFlyout, AppStrings.ViewFiltersFlyout);
                        VML.LoaderViewModel.Remove(loaderKey);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "RemoveFilterButton_Click");
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }

        public void DoorPackage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The door package flyout is shown through the same validate-and-show path as the
                // other extended flyouts.
                var view = new DoorPackageFlyoutExtended();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(view, AppStrings.DoorPackage);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DoorPackage_Click");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {

            var loaderKey = $"{GetType().Name}-(" + CommonHelper.GetCallerName() + ")-3";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayExportReport);
            // The door grid is exported together with a one-item list naming
            // AttachedProjectDocumentList; the loader entry is removed once the export task
            // completes.
            await ExportToExcelViewModel.ExportToExcel(VML.DoorPage.DoorsGrid, new List<string>() { "AttachedProjectDocumentList" });
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private void OnDoorPivotClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pivot view is generated before its flyout is created, then shown with an
                // empty header and the flag set to true.
                DoorPivotFlyoutViewModel.GeneratePivotView();
                FlyoutStateViewModel.ValidateAndShowFlyout(new DoorPivotFlyout(), "", true);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "OnDoorPivotClick");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }
        #endregion
        private void RemoveSortingButton_Click(object sender, RoutedEventArgs e)
        {
            // Sorting is reset on the door view model; this handler does not check
            // DoorViewHasErrors.
            VML.DoorViewModel.ResetSorting();
        }

        private void btnShortcuts_Click(object sender, RoutedEventArgs e)
        {
            // A new shortcuts window is created on each click.
            var window = new ShortcutsChildWindow();
            // The shortcuts window opens as a dialog owned by MainWindow.
            window.ShowDialog(VML.MainWindow);
        }
    }
}
