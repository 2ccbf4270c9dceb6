/*
 * Code-behind for a page that shows project revisions in a data grid. The constructor applies the
 * user's grid-line and dark-selection settings, publishes the page and its grid to shared
 * view-models, and hooks column resizing. The two load handlers clear filters and sorting, then
 * fetch either all revisions or only current ones for the current project, with a loader entry
 * shown during the call. Each cell change records the column as the field to group by and refills
 * the revision search flyout's value list. Group depends on that earlier cell change, because it
 * does nothing until a current column has been recorded.
 */
using log4net;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using static SydeBex.Wpf.ViewModel.VML;
using VML = SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Interaction logic for RevisionPage.xaml
    /// </summary>
    public partial class RevisionPage : BaseUserControl
    {
        /// <summary>
        /// Column of the grid's current cell, set in RevisionGrid_CurrentCellChanged; Group returns
        /// without effect while this is null.
        /// </summary>
        private DataGridColumn CurrentColumn;
        public RevisionPage()
        {
            // Any setup failure, including a missing style resource, is logged and raises the
            // project-level error flag instead of escaping the constructor.
            try
            {
                InitializeComponent();

                if (UserSettingsViewModel.UserSettings.ShowGridLines)
                {
                    RevisionGrid.GridLinesVisibility = DataGridGridLinesVisibility.All;
                    // Both grid-line brushes use the same near-white gray (RGB 247, 247, 247), so
                    // lines stay faint.
                    RevisionGrid.HorizontalGridLinesBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(247, 247, 247));
                    RevisionGrid.VerticalGridLinesBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(247, 247, 247));
                }

                SetUserStyles();
                // Publishing the instance lets other code, including the cell-change handler
                // below, reach this grid through VML.RevisionPage.
                VML.RevisionPage = this;
                FilterViewModel.SetRevisionsGrid(RevisionGrid);
                RevisionGrid.ResizeColumnManually += ScreensViewModel.HandleResizeColumnManually;
            }
            catch (Exception ex)
            {
                // Fatall Error can't open the screen
                Logger.Error(ex, "Error while initilizing revision page");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void SetUserStyles()
        {
            // Without the dark-selection setting, the cell style defined in XAML stays in use.
            if (UserSettingsViewModel.UserSettings.IsSelectedLineDark)
            {
                // FindResource throws when the key is not found; here that lands in the
                // constructor's catch.
                System.Windows.Style style = this.FindResource("DataGridCellStyle_DarkSelection_RevisionPage") as System.Windows.Style;
                RevisionGrid.CellStyle = style;
            }
        }

        private async void OnGetAllRevisionClick(object sender, RoutedEventArgs e)
        {
            string loaderMessage = SydeBex.Wpf.Properties.AppStrings.LoadingMessageAllRevision;
            bool isCurrent = false;
            FilterViewModel.RemoveFilters();
            // Passing false asks the view-model for every revision rather than only the current
            // ones.
            await LoadRevisions(loaderMessage, isCurrent);
            RevisionGrid.MBSortDescription.Clear();
        }

        private async void OnGetCurrentClick(object sender, RoutedEventArgs e)
        {
            string loaderMessage = SydeBex.Wpf.Properties.AppStrings.LoadingMessageCurrentRevision;
            FilterViewModel.RemoveFilters();
            bool isCurrent = true;
            RevisionGrid.MBSortDescription.Clear();
            await LoadRevisions(loaderMessage, isCurrent);
        }

        private async Task LoadRevisions(string message, bool isCurrent)
        {
            // Add and Remove must use the same key, so it is built once from the type name and the
            // caller name returned by CommonHelper.
            string loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.API, message, ActivitySeverity.High, false, 0);
            await RevisionViewModel.LoadRevision(ProjectViewModel.CurrentProject.Id, isCurrent);
            LoaderViewModel.Remove(loaderKey);
            // Resetting Grouped after a reload means a later Ungroup only clears group
            // descriptions and skips ClearGrouping.
            RevisionViewModel.Grouped = false;
        }

        private void RevisionGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // CurrentCell.Column is null when no cell is current, and such changes are ignored.
            if (dataGrid.CurrentCell.Column != null)
            {
                CurrentColumn = dataGrid.CurrentCell.Column;
                // SortMemberPath becomes the property that Group passes to
                // PropertyGroupDescription.
                RevisionViewModel.SelectedField = CurrentColumn.SortMemberPath;
                // Items reflects the grid's current view, so the flyout list is built from the
                // rows now shown.
                var columnRecords = VML.RevisionPage.RevisionGrid.Items;
                // The search text is reset first, so the refreshed value list is not narrowed by
                // an old query.
                RevisionSearchFlyoutViewModel.HasTextEntered = false;
                RevisionSearchFlyoutViewModel.SearchString = string.Empty;
                RevisionSearchFlyoutViewModel.AddValuesRevisionFilterList(columnRecords);
            }
        }

        public void Group()
        {
            if (CurrentColumn != null)
            {

                RevisionViewModel.Grouped = true;
                // Falls back to the first column's path when no field has been selected.
                var field = RevisionViewModel.SelectedField ?? RevisionGrid.Columns[0].SortMemberPath;
                // Group
                RevisionGrid.MBGroupDescription.Add(new PropertyGroupDescription(field));

                //Scroll to current cell

                ObservableCollection<DataGridColumn> columns = RevisionGrid.Columns;

                int currentColumnIndex = CurrentColumn.DisplayIndex;
                int visColumnCount = columns.Count();
                // Scrolling targets six columns past the current one. With current display index 2
                // and 10 columns, it scrolls to columns[8]; with 7 columns, 8 is out of range and
                // it scrolls to the current column.
                int scrollToColumn = currentColumnIndex + 6;
                // Scrolling and refocusing happen only when a current revision exists to scroll
                // to.
                if (RevisionViewModel.CurrentRevision != null)
                {
                    if (scrollToColumn < visColumnCount)
                    {
                        RevisionGrid.ScrollIntoView(RevisionViewModel.CurrentRevision, columns[scrollToColumn]);
                    }
                    else
                    {
                        RevisionGrid.ScrollIntoView(RevisionViewModel.CurrentRevision, CurrentColumn);
                    }
                    RevisionGrid.Focus();
                }
            }
        }

        public void Ungroup()
        {
            // Group descriptions are always cleared, but ClearGrouping runs only when the Grouped
            // flag is set.
            RevisionGrid.MBGroupDescription.Clear();
            if (RevisionViewModel.Grouped)
            {

                RevisionViewModel.Grouped = false;
                RevisionGrid.ClearGrouping();
            }

        }
        
    }

}
