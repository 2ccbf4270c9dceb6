/*
 * Side bar buttons for the revision page: filter, group, ungroup, search, view and remove filters,
 * export to Excel, toggle the menu and go back to the door page. Most handlers wrap their work in
 * a LoaderViewModel entry, adding it under a key before the work and removing it with the same key
 * afterwards. Several catch exceptions, log them through Logger and set
 * ErrorViewModel.ProjectLevelError instead of rethrowing. State is shared through the static view
 * models reached via VML.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.View.Flyouts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SydeBex.Wpf.ViewModel.Filtering;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.View;
using System.Windows.Threading;
using SydeBex.Wpf.Utils;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for RevisionsSideBar.xaml
    /// </summary>
    public partial class RevisionsSideBar : BaseUserControl
    {
        /// <summary>
        /// Holds the filter flyout most recently created by RemoveFilterButton_Click; each click
        /// replaces it with a new instance.
        /// </summary>
        public RevisionFilterFlyout FilterRemoveFlyout { get; set; }

        public RevisionsSideBar()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Show filters menu
        /// </summary>
        public async void BtnFilter_Click(object sender, RoutedEventArgs e)
        {
                try
                {
                    // The key is fixed per class, so this handler's Add and Remove pair by name;
                    // the low-severity Rendering activity carries no message.
                    var loaderKey = GetType().Name + "_BtnFilter_Click";
                    LoaderViewModel.Add(loaderKey, ActivityType.Rendering, null, ActivitySeverity.Low);

                    await FilterViewModel.ShowFilter(CurrentFilterType.REVISIONS);

                    LoaderViewModel.Remove(loaderKey);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, nameof(BtnFilter_Click));
                    ErrorViewModel.ProjectLevelError = true;
                }

        }
        /// <summary>
        /// Grouping it after every available items in the grid
        /// </summary>
        public void BtnGroup_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName() + "";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.GroupMessage, ActivitySeverity.High);
            try
            {
                // Exceptions from grouping are logged and flagged rather than rethrown, so the
                // loader removal below still runs.
                VML.RevisionPage.Group();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(BtnGroup_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
            // The removal is handed to MBWorker.BeginInvokeDispatcher at Render priority instead
            // of running inline, and it is queued whether or not grouping threw.
            MBWorker.BeginInvokeDispatcher(System.Windows.Threading.DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }


        /// <summary>
        /// Ungrouping it after every available items in the grid
        /// </summary>
        public void BtnUngroup_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName() + "";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.GroupMessage, ActivitySeverity.High);
            try
            {
                VML.RevisionPage.Ungroup();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(BtnUngroup_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
            // This is the same deferred removal as in BtnGroup_Click, and it is also reached after
            // an ungroup failure.
            MBWorker.BeginInvokeDispatcher(System.Windows.Threading.DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }


        /// <summary>
        /// Show the menu panel
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MenuControlViewModel.ShowHideMenuControl();
        }


        /// <summary>
        /// Opening the revision search flyout on search button click to search entire grid
        /// </summary>

        public void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // The search flyout opens only when a revision field is selected and the grid has an
            // item collection; otherwise the click does nothing.
            if (RevisionViewModel.SelectedField != null && VML.RevisionPage.RevisionGrid.Items != null)
            {
                RevisionSearchFlyout revisionFlyout = new RevisionSearchFlyout();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(revisionFlyout, AppStrings.Search_Box_Help_Text); 
            }
        }

        public async void RemoveFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // The view-filters flyout opens only when at least one revision filter exists; with a
            // count of zero the click does nothing.
            if (FilterViewModel.RevisionLogFilterCount > 0)
            {
                try
                {
                    var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName() + "";
                    LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low);
                    // Filters are loaded through MBWorker.RunAsync and awaited before the flyout
                    // is created and shown.
                    await MBWorker.RunAsync(() => RevisionFilterFlyoutViewMode.LoadFilters());
                    FilterRemoveFlyout = new RevisionFilterFlyout();
                    RevisionFilterFlyoutViewMode.ShowAllFilters(FilterRemoveFlyout, AppStrings.ViewFiltersFlyout);
                    LoaderViewModel.Remove(loaderKey);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, nameof(RemoveFilterButton_Click));
                    ErrorViewModel.ProjectLevelError = true;
                }

            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // The open extended flyout is hidden and the revision field selection cleared before
            // navigating to the door page. After that, the door grid's filters are restored from
            // cache and revision grouping is reset.
            FlyoutsExtendedViewModel.HideFlyout();
            RevisionViewModel.SelectedField = null;
            NavigationViewModel.LoadPage(BreadCrumbEnum.DoorPage);
            DoorViewModel.ResetFromCachedFilters();
            RevisionViewModel.Grouped = false;
        }

        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + 1;
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayExportReport, ActivitySeverity.Low);
            // Exports from the RevisionGrid control itself, passing null as the second argument.
            await ExportToExcelViewModel.ExportToExcel(VML.RevisionPage.RevisionGrid, null);
            LoaderViewModel.Remove(loaderKey);
        }
    }
}
