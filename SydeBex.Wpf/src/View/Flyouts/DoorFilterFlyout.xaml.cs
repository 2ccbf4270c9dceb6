/*
 * Handles the door filter flyout's buttons: each click shows a high-severity "please wait" loader
 * under a key built from the type and caller name, changes the filters through view models, then
 * passes the loader removal to MBWorker.InvokeAsyncDispatcher at Background priority. Clearing all
 * filters also hides the flyout inside that deferred action. Removing one filter hides it at once
 * when no filters remain.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DoorFilterFlyout.xaml
    /// </summary>
    public partial class DoorFilterFlyout
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DoorFilterFlyout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On clear all filters button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClearFiltersButtonClick(object sender, RoutedEventArgs e)
        {
            // The later Remove call must get the same key, so the key is kept in a local that the
            // lambda captures.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")";

            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.OverlayPleaseWait, ActivitySeverity.High);

            FilterViewModel.RemoveFilters();

            // Background ranks below Render among WPF dispatcher priorities, so an action queued
            // at it runs after pending rendering work.
            MBWorker.InvokeAsyncDispatcher(DispatcherPriority.Background, new Action(() =>
            {
                LoaderViewModel.Remove(loaderKey);
                FlyoutsViewModel.HideFlyout();
            }));
        }

        /// <summary>
        /// On remove single filter button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRemoveFilterButtonClick(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";

            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.OverlayPleaseWait, ActivitySeverity.High);

            var filter = ((FrameworkElement)sender).DataContext as Filter;

            DoorFilterFlyoutViewModel.RemoveFilter(filter);

            if (DoorFilterFlyoutViewModel.FiltersList.Count == 0)
            {
                FlyoutsViewModel.HideFlyout();
            }

            MBWorker.InvokeAsyncDispatcher(DispatcherPriority.Background, new Action(() =>
            {
                LoaderViewModel.Remove(loaderKey);
            }));
        }
    }
}
