/*
 * Hosts the hardware collection grid, applies the user's grid-line and selection styles, and
 * registers the page and its grid with the shared VML locator so the filter and hardware
 * collection view models act on this grid. Moving to a new cell records that column as the current
 * column and rebuilds the search flyout's value list from the grid rows. The group button then
 * groups rows by that column. Any failure during construction is logged and raises the
 * project-level error flag instead of propagating.
 */
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGrid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeBex.Wpf.View
{
    public partial class HardwareCollectionPage : BaseUserControl
    {
        /// <summary>
        /// Column of the last current cell; stays null until a cell with a column becomes current,
        /// and GroupButton_Click does nothing while it is null.
        /// </summary>
        private DataGridColumn CurrentColumn;

        public HardwareCollectionPage()
        {
            try
            {
                InitializeComponent();
                // Grid lines are shown only when the user setting asks for them; otherwise the
                // XAML defaults stay in effect.
                if (VML.UserSettingsViewModel.UserSettings.ShowGridLines)
                {
                    HardwareCollectionGrid.GridLinesVisibility = DataGridGridLinesVisibility.All;
                    HardwareCollectionGrid.HorizontalGridLinesBrush = new SolidColorBrush(Color.FromRgb(247, 247, 247));
                    HardwareCollectionGrid.VerticalGridLinesBrush = new SolidColorBrush(Color.FromRgb(247, 247, 247));
                }
                SetUserStyles();

                // The page and grid are handed to VML only after InitializeComponent, because
                // HardwareCollectionGrid is not created before then.
                VML.HardwareCollectionPage = this;
                // Clearing the grouping and setting Grouped to false together keep the view
                // model's flag in step with the grid's actual state when the page opens.
                HardwareCollectionGrid.ClearGrouping();
                VML.HardwareCollectionsViewModel.Grouped = false;
                VML.FilterViewModel.SetHardwareCollectionGrid(HardwareCollectionGrid);
                VML.HardwareCollectionsViewModel.HardwareCollectionGrid = HardwareCollectionGrid;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while initilizing hardware collection page");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// Only the dark-selection case changes the cell style. FindResource throws if the key is
        /// missing, and that exception lands in the constructor's catch block.
        /// </summary>
        private void SetUserStyles()
        {
            if (VML.UserSettingsViewModel.UserSettings.IsSelectedLineDark)
            {
                var style = FindResource("DataGridCellStyle_DarkSelection_HardwareCollectionPage") as Style;
                HardwareCollectionGrid.CellStyle = style;
            }
        }

        /// <summary>
        /// Reads the grid through VML.HardwareCollectionPage rather than this instance, so it
        /// depends on the constructor having registered the page first.
        /// </summary>
        private static void ResetSearch()
        {
            var gridItems = VML.HardwareCollectionPage.HardwareCollectionGrid.Items;
            //Reset search flyout
            HardwareCollectionSearchFlyoutViewModel.HasTextEntered = false;
            HardwareCollectionSearchFlyoutViewModel.SearchString = string.Empty;
            // Rebuilds the flyout's filter values from the rows currently in the grid, so the list
            // matches the newly selected column.
            HardwareCollectionSearchFlyoutViewModel.AddValuesHardwareCollectionFilterList(gridItems);
        }

        private void HardwareCollectionGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGrid;

            // CurrentCell.Column is null when no cell is current, for example after the selection
            // is cleared; that case is ignored.
            if (dataGrid
                .CurrentCell.Column is object)
            {
                CurrentColumn = dataGrid.CurrentCell.Column;
                VML.HardwareCollectionsViewModel.SelectedColumnHeader = CurrentColumn.SortMemberPath;
                ResetSearch();
            }
        }

        private void SearchButton_Clicked(object sender, RoutedEventArgs e)
        {
            var _page = VML.NavigationViewModel.CurrentPage;
        }

        public void GroupButton_Click(object sender, RoutedEventArgs e)
        {
            // Grouping needs both the header name and the column object; with either one missing
            // the click does nothing.
            if (VML.HardwareCollectionsViewModel.SelectedColumnHeader != null && CurrentColumn is object)
            {
                VML.HardwareCollectionsViewModel.GroupRows(VML.HardwareCollectionsViewModel.SelectedColumnHeader, CurrentColumn);
            }
        }
    }
}
