/*
 * Code-behind for the revision filter flyout. Both handlers add a High-severity API loader entry
 * with the apply-filter overlay text, change filters through view models and hide the flyout when
 * appropriate. They then queue the entry's removal through MBWorker at Render priority.
 */
#region Imports

using System.Windows;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows.Controls;
using System.Windows.Threading;

#endregion

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Logica di interazione per RevisionFilterFlyout.xaml
    /// </summary>
    public partial class RevisionFilterFlyout
    {
        public RevisionFilterFlyout()
        {
            InitializeComponent();
        }
        public void OnClearFiltersButtonClick(object sender, RoutedEventArgs e)
        {
            // Both handlers use the suffix "-1", so their keys differ only by what GetCallerName
            // returns. The lambda captures the key so Add and Remove match.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(OnClearFiltersButtonClick)) + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyFilter, ActivitySeverity.High);

            // Filters are cleared through the shared FilterViewModel, not
            // RevisionFilterFlyoutViewMode. The flyout then closes regardless.
            FilterViewModel.RemoveFilters();
            FlyoutsViewModel.HideFlyout();

            // The loader entry is removed only after the dispatcher processes this Render-priority
            // callback, not inside the handler.
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }

        private void OnRemoveFilterButtonClick(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(OnRemoveFilterButtonClick)) + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayApplyFilter, ActivitySeverity.High);
            
            // The cast throws unless the sender is a FrameworkElement. A DataContext of another
            // type yields a null filter.
            var filter = ((FrameworkElement)sender).DataContext as Filter;
           
            RevisionFilterFlyoutViewMode.RemoveFilter(filter);

            // The flyout stays open while any filters remain, for example with 2 filters and one
            // removed, Count is 1.
            if (RevisionFilterFlyoutViewMode.FiltersList.Count == 0)
                FlyoutsViewModel.HideFlyout();

            // Same deferred removal as in the clear handler, keyed by the captured string.
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }
    }
}
