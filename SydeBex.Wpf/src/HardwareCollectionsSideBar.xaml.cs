using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.ViewModel.Filtering;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for HardwareCollectionsSideBar.xaml
    /// </summary>
    public partial class HardwareCollectionsSideBar : BaseUserControl
    {
        #region Public Fields

        /// <summary>
        /// Gets or sets the filterRemovalFlyout.
        /// </summary>
        public HardwareCollectionsFilterFlyout FilterRemovalFlyout;

        #endregion Public Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareCollectionsSideBar" /> class.
        /// </summary>
        public HardwareCollectionsSideBar()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Called when [filter button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        public async void FilterButton_Click(object sender, RoutedEventArgs e)
        {
            // The key is reused in the dispatcher callback below to remove this same loader entry.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(FilterButton_Click)) + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering);
            try
            {
                await FilterViewModel.ShowFilter(CurrentFilterType.HARDWARE_COLLECTION_GRID);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, nameof(FilterButton_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
            // The loader is removed at Render priority, after the filter UI has had a chance to
            // draw, and this runs whether or not ShowFilter threw.
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, () =>
            {
                LoaderViewModel.Remove(loaderKey);
            });
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Backs the button_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FlyoutsExtendedViewModel.HideFlyout();
                if (HardwareCollectionsViewModel.HardwareCollections != null)
                {
                    HardwareCollectionsViewModel.HardwareCollections.Clear();
                }
                if (HardwareCollectionsViewModel.HardwareCollectionList != null)
                {
                    // ToList makes a new list, so this Clear does not empty HardwareCollectionList
                    // itself.
                    HardwareCollectionsViewModel.HardwareCollectionList.ToList().Clear();
                }
                // Restores the door page's cached filters before navigating back to it.
                DoorViewModel.ResetFromCachedFilters();
                NavigationViewModel.LoadPage(Enums.BreadCrumbEnum.DoorPage);
                HardwareCollectionsViewModel.Grouped = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(BackButton_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Removes the filter button_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        public async void RemoveFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // With no active hardware collection filters, the click does nothing.
            if (FilterViewModel.HardwareCollectionFilterCount > 0)
            {
                try
                {
                    // The filters are loaded through MBWorker.RunAsync, and the flyout is built
                    // only after loading completes.
                    await MBWorker.RunAsync(() =>
                    {
                        HardwareCollectionFilterFlyoutViewMode.LoadFilters();
                    });
                    FilterRemovalFlyout = new HardwareCollectionsFilterFlyout();
                    HardwareCollectionFilterFlyoutViewMode.ShowAllFilters(FilterRemovalFlyout, AppStrings.ViewFiltersFlyout);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, nameof(RemoveFilterButton_Click));
                    ErrorViewModel.ProjectLevelError = true;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MenuControlViewModel.ShowHideMenuControl();
        }

        /// <summary>
        /// Handles the Click event of the SearchButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // Search opens only when a column header is selected, since the flyout searches within
            // that column.
            if (HardwareCollectionsViewModel.SelectedColumnHeader != null && VML.HardwareCollectionPage.HardwareCollectionGrid.Items != null)
            {
                var hardwareCollectionSearchFlyout = new HardwareCollectionSearchFlyout();
                FlyoutStateViewModel.ValidateAndShowExtendedFlyout(hardwareCollectionSearchFlyout, AppStrings.Search_Box_Help_Text);
            }
        }

        /// <summary>
        /// Exports the data to excel.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {
            // There is no try/catch here, so an exception from the export escapes this async void
            // handler.
            await ExportToExcelViewModel.ExportToExcel(VML.HardwareCollectionPage.HardwareCollectionGrid, null);
        }
        #endregion Private Methods
    }
}
