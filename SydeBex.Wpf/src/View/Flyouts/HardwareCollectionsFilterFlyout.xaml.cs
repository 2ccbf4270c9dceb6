/*
 * Code-behind for a filter flyout with two click handlers. Each handler registers a loader entry,
 * changes filters through shared view models, and may hide the flyout. It then queues the removal
 * of its loader entry through MBWorker at Render priority, so the entry outlives the handler's
 * synchronous work.
 */
#region Imports

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;

#endregion

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Logica di interazione per HardwareCollectionsFilterFlyout.xaml
    /// </summary>
    public partial class HardwareCollectionsFilterFlyout
    {
        public HardwareCollectionsFilterFlyout()
        {
            InitializeComponent();
        }
        public void OnClearFiltersButtonClick(object sender, RoutedEventArgs e)
        {
            // The key joins the runtime type name, the GetCallerName result and the suffix "-2".
            // The lambda below captures this exact string, so Remove targets the same entry that
            // Add created.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(OnClearFiltersButtonClick)) + ")-2";
            // This is a Low-severity Rendering entry with no message, unlike the High-severity API
            // entry with overlay text in the remove handler.
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, null, ActivitySeverity.Low);

            // Clearing goes through FilterViewModel, and then the flyout is hidden
            // unconditionally.
            FilterViewModel.RemoveFilters();
            FlyoutsViewModel.HideFlyout();

            // Removal is queued rather than run here, so the loader entry stays until the
            // dispatcher reaches this Render-priority work.
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }

        private void OnRemoveFilterButtonClick(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(OnRemoveFilterButtonClick)) + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyFilter, ActivitySeverity.High);
            
            // The sender must be a FrameworkElement or the cast throws. A DataContext that is not
            // a Filter gives null.
            var filter = ((FrameworkElement)sender).DataContext as Filter;
           
            HardwareCollectionFilterFlyoutViewMode.RemoveFilter(filter);

            // The flyout closes only when no filters remain. For example, removing the single
            // remaining filter makes Count 0 and hides it.
            if (HardwareCollectionFilterFlyoutViewMode.FiltersList.Count == 0)
                FlyoutsViewModel.HideFlyout();

            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }
    }
}
