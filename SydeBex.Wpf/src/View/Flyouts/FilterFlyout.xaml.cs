/*
 * Code-behind for a filter flyout. It gives the search box a filter searchable and clears its text
 * when the flyout opens. On apply, it copies the list's selected strings into the filter view
 * model, applies them and hides the flyout, while a loading overlay is shown.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for FilterFlyout.xaml
    /// </summary>
    public partial class FilterFlyout : BaseUserControl
    {
        public FilterFlyout()
        {
            InitializeComponent();

            MBSearchTextBox.SearchableHelper = new FilterSearchable();
        }

        public void OnOpenFlyout()
        {
            MBSearchTextBox.ResetText();
        }

        private void ApplyFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // The overlay key is built from the type name plus the caller name, so the later
            // Remove targets this same entry.
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName()}";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayApplyFilter, ActivitySeverity.High);

            try
            {
                FilterViewModel.SelectedFilters = FiltersList.SelectedItems.Cast<string>().ToList();
                FilterViewModel.ApplyFilters();
                FlyoutsExtendedViewModel.HideFlyout();
            }
            catch (Exception ex)
            {
                // When applying fails, the exception is logged, the project-level error flag is
                // set and the flyout stays open.
                Logger.Error(ex);
                ErrorViewModel.ProjectLevelError = true;
            }

            // Because the catch swallows the exception, this removal runs on both the success and
            // failure paths. It is queued on the dispatcher at Loaded priority rather than removed
            // inline.
            MBWorker.InvokeAsyncDispatcher(DispatcherPriority.Loaded, () => LoaderViewModel.Remove(loaderKey));
        }
    }
}
