/*
 * Toolbar code-behind for the hardware collection page. Its three view buttons switch the shared
 * grid between detailed, surface-grouped and standard layouts, and its two snapshot buttons list
 * or create snapshots of the current project. The view handlers follow one sequence: remove
 * filters, set column visibility by sort path, have the view model rebuild rows, toggle the
 * buttons, clear sorting and search, then hand the grid back to FilterViewModel. All grid access
 * goes through the static VML.HardwareCollectionPage, and the control keeps no fields of its own.
 * View and list handlers log failures and set ErrorViewModel.ProjectLevelError, while snapshot
 * creation reports failures in message boxes.
 */
using AutoMapper;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using SydeBex.Wpf.View.DialogForms;
using SydeBex.Wpf.View.Flyouts;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for HardwareCollectionHeaderBar.xaml
    /// </summary>
    public partial class HardwareCollectionHeaderBar : BaseUserControl
    {
        public HardwareCollectionHeaderBar()
        {
            InitializeComponent();
        }

        private void DetailedButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Filters are removed before the columns and rows change, and the grid is
                // registered with FilterViewModel again only at the end, once the new rows are in
                // place.
                FilterViewModel.RemoveFilters();
                var columns = VML.HardwareCollectionPage.HardwareCollectionGrid.Columns;
                // Precondition: a column with each of these exact SortMemberPath values must
                // exist, since FirstOrDefault yields null otherwise and setting Visibility then
                // throws into the catch below.
                columns.Where(x => x.SortMemberPath.Equals("LR")).FirstOrDefault().Visibility = Visibility.Visible;
                columns.Where(x => x.SortMemberPath.Equals("D10")).FirstOrDefault().Visibility = Visibility.Visible;
                columns.Where(x => x.SortMemberPath.Equals("Surface")).FirstOrDefault().Visibility = Visibility.Visible;
                HardwareCollectionsViewModel.GetDetailView();
                // Detailed view shows LR, D10 and Surface; the active view's button is disabled so
                // only the other two views can be chosen.
                WithSurfaceButton.IsEnabled = true;
                StandardButton.IsEnabled = true;
                DetailedButton.IsEnabled = false;
                // Grouped is set to false in every view handler, including the surface view that
                // calls GroupBySurface.
                HardwareCollectionsViewModel.Grouped = false;
                // Clearing MBSortDescription drops any column sort carried over from the previous
                // view.
                VML.HardwareCollectionPage.HardwareCollectionGrid.MBSortDescription.Clear();
                // ResetSearch reads the grid's Items, so it runs after the view model has rebuilt
                // the rows.
                ResetSearch();
                FilterViewModel.SetHardwareCollectionGrid(VML.HardwareCollectionPage.HardwareCollectionGrid);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(DetailedButton_Clicked));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void WithSurfaceButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterViewModel.RemoveFilters();
                var columns = VML.HardwareCollectionPage.HardwareCollectionGrid.Columns;
                // Surface view leaves only Surface visible of the three columns.
                columns.Where(x => x.SortMemberPath.Equals("LR")).FirstOrDefault().Visibility = Visibility.Hidden;
                columns.Where(x => x.SortMemberPath.Equals("D10")).FirstOrDefault().Visibility = Visibility.Hidden;
                columns.Where(x => x.SortMemberPath.Equals("Surface")).FirstOrDefault().Visibility = Visibility.Visible;
                HardwareCollectionsViewModel.GroupBySurface();
                WithSurfaceButton.IsEnabled = false;
                StandardButton.IsEnabled = true;
                DetailedButton.IsEnabled = true;
                HardwareCollectionsViewModel.Grouped = false;
                VML.HardwareCollectionPage.HardwareCollectionGrid.MBSortDescription.Clear();
                ResetSearch();
                FilterViewModel.SetHardwareCollectionGrid(VML.HardwareCollectionPage.HardwareCollectionGrid);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(WithSurfaceButton_Clicked));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void StandardButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterViewModel.RemoveFilters();
                var columns = VML.HardwareCollectionPage.HardwareCollectionGrid.Columns;
                // Standard view hides all three optional columns.
                columns.Where(x => x.SortMemberPath.Equals("LR")).FirstOrDefault().Visibility = Visibility.Hidden;
                columns.Where(x => x.SortMemberPath.Equals("D10")).FirstOrDefault().Visibility = Visibility.Hidden;
                columns.Where(x => x.SortMemberPath.Equals("Surface")).FirstOrDefault().Visibility = Visibility.Hidden;
                HardwareCollectionsViewModel.GetStandardView();
                WithSurfaceButton.IsEnabled = true;
                StandardButton.IsEnabled = false;
                DetailedButton.IsEnabled = true;
                HardwareCollectionsViewModel.Grouped = false;
                VML.HardwareCollectionPage.HardwareCollectionGrid.MBSortDescription.Clear();
                ResetSearch();
                FilterViewModel.SetHardwareCollectionGrid(VML.HardwareCollectionPage.HardwareCollectionGrid);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(StandardButton_Clicked));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Clears the search flag and text, then reloads the search flyout's value list from the
        /// grid's current Items.
        /// </summary>
        private static void ResetSearch()
        {
            ItemCollection itemCollection = VML.HardwareCollectionPage.HardwareCollectionGrid.Items;
            HardwareCollectionSearchFlyoutViewModel.HasTextEntered = false;
            HardwareCollectionSearchFlyoutViewModel.SearchString = string.Empty;
            HardwareCollectionSearchFlyoutViewModel.AddValuesHardwareCollectionFilterList(itemCollection);
        }

        /// <summary>
        /// Set Producer Button Click Event
        /// </summary>
        /// <param name="sender">The Sender</param>
        /// <param name="e">Event Args</param>
        private void SetProducerButtonClick(object sender, RoutedEventArgs e)
        {
            var selectedHardwares = VML.HardwareCollectionPage.HardwareCollectionGrid.SelectedItems;

            // With no rows selected the click does nothing; one or more selected rows open the
            // producer flyout.
            if (selectedHardwares != null && selectedHardwares.Count > 0)
            {
                var hardwareProducersFlyout = new HardwareProducersFlyout();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(hardwareProducersFlyout, AppStrings.HardwareProducerFlyoutTitle);
            }
        }

        private async void SnapShotButton_Clicked(object sender, RoutedEventArgs e)
        {
            // The same key is used to add the loader and to remove it on either path, so both
            // Remove calls match the Add.
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName(nameof(SnapShotButton_Clicked));
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadingSnapshots, ActivitySeverity.High);
                await SnapshotViewModel.GetAllSnapshots();
                var snapShotListWindow = new SnapShotList()
                {
                    Title = AppStrings.Snapshot_SnapshotListWindow_Title
                };
                // The loader is removed before the modal list opens so it does not stay up while
                // the dialog blocks.
                LoaderViewModel.Remove(loaderKey);
                snapShotListWindow.ShowDialog(VML.MainWindow);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(SnapShotButton_Clicked));
                ErrorViewModel.ProjectLevelError = true;
                // Removing the loader here as well keeps it from staying visible when fetching the
                // snapshots fails.
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private async void CreateSnapshotButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The count is compared with the SnapshotLimit app setting using <=. With a limit
                // of 10 and 10 existing snapshots the name dialog still opens. A missing or
                // non-numeric setting makes int.Parse throw, which ends in the outer
                // SnapshotFailed message.
                var snapshotsCount = await SnapshotViewModel.GetSnapshotsCountForCurrentProject();
                if (snapshotsCount <= int.Parse(ConfigurationManager.AppSettings.Get("SnapshotLimit")))
                {
                    var newSnapshotNameDialog = new TextInputDialog(AppStrings.CreateSnapshotTitle, AppStrings.Snapshot_NewSnapshotNameDialog_Description);
                    // ShowDialog returns a nullable bool; only true continues, so cancelling or
                    // closing the dialog ends the click with no message.
                    if (newSnapshotNameDialog.ShowDialog(VML.MainWindow) == true)
                    {
                        var snapshotName = newSnapshotNameDialog.InputText;
                        var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(CreateSnapshotButton_Clicked)) + ")-1";
                        LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.CreateSnapshotTitle, ActivitySeverity.Low);
                        try
                        {
                            // The snapshot is tied to the current project's Id and Revision and to
                            // the logged-in user's Id.
                            var snapshot = new Models.Snapshot() { Name = snapshotName, ProjectId = ProjectViewModel.CurrentProject.Id, UserId = UserViewModel.LoggedInUser.Id, RevisionNumber = ProjectViewModel.CurrentProject.Revision };
                            var response = await SnapshotViewModel.CreateSnapshot(snapshot);
                            // A null response shows nothing; only a non-null result produces the
                            // success message.
                            if (response != null)
                                MessageBox.Show(AppStrings.SnapshotGenerationSucceed, AppStrings.Snapshot_NewSnapshotNameDialog_SuccessMessage, MessageBoxButton.OK);
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(AppStrings.SnapshotGenerationFailed, AppStrings.Snapshot_NewSnapshotNameDialog_ErrorMessage, MessageBoxButton.OK);
                        }
                        // The loader is removed after the inner try/catch, so it clears whether
                        // creation succeeded or failed.
                        LoaderViewModel.Remove(loaderKey);
                    }
                }
                else
                    MessageBox.Show(VML.MainWindow, AppStrings.SnapshotExceedingMaxLimit, AppStrings.Snapshot_NewSnapshotNameDialog_LimitExceededErrorMessage, MessageBoxButton.OK);

            }
            catch (Exception exception)
            {
                // The outer catch covers the count lookup, the limit parse and the name dialog; it
                // shows a message without logging or setting the project-level error.
                MessageBox.Show(VML.MainWindow, AppStrings.SnapshotFailed, AppStrings.Snapshot_NewSnapshotNameDialog_ErrorMessage, MessageBoxButton.OK);
            }
        }
    }
}
