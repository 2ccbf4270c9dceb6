/*
 * Code-behind for the snapshot list window, which shares its state through SnapshotViewModel. The
 * constructor clears the row selection flag and the grid selection, wires the template title bar
 * for double-click maximize, and sets the search helper. A selection change copies OlderSnapshot
 * into CurrentSnapshot and marks a row as selected. Both compare buttons show a loader entry, open
 * a modal comparison window over the main window, and close this list once that window is closed.
 * Renames from cell edits and deletions after a Yes confirmation go through the view model.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for SnapShotList.xaml
    /// </summary>
    public partial class SnapShotList : MBWindow
    {
        public SnapShotList()
        {
            InitializeComponent();
            SnapshotViewModel.IsRowSelected = false;
            dataGrid.SelectedItem = null;
            // The template's own title bar raises this event, so double-click handling goes
            // through it and not this window's surface.
            this.ChildWindowTemplate.mouseButtonDown += this.TitleBar_MouseLeftButtonDown;
            MBSearchTextBox.SearchableHelper = new SnapshotSearchable();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private async void CompareCurrentButton_Click(object sender, RoutedEventArgs e)
        {
            // The key is built from the type and method names, for example
            // "SnapShotList_CompareCurrentButton_Click", and the same key is passed to Remove, so
            // the two calls always match.
            var loaderKey = GetType().Name + "_" + nameof(CompareCurrentButton_Click);
            LoaderViewModel.Add(key: loaderKey, Models.ActivityType.Rendering, AppStrings.LoadingSnapshots);
            var snapshotComparisonWindow = new SnapshotComparisonWindow()
            {
                Title = AppStrings.Snapshot_SnapshotComparisonResultsWindow_Title
            };
            // Diffs are computed before the window is shown, and the loader is removed before
            // ShowDialog, which blocks until the comparison window closes.
            await SnapshotViewModel.SetDiffsForComparisonWithCurrent();
            LoaderViewModel.Remove(key: loaderKey);
            snapshotComparisonWindow.ShowDialog(VML.MainWindow);
            // The list closes only after the comparison window has been closed.
            Close();
        }
        private void CompareOldButton_Click(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "_" + nameof(CompareOldButton_Click);
            LoaderViewModel.Add(key: loaderKey, Models.ActivityType.Loading, AppStrings.LoadingSnapshots);
            var oldSnapshotComparisonWindow = new OldSnapshotComparisonWindow();
            oldSnapshotComparisonWindow.Title = AppStrings.Snapshot_SnapshotListWindow_Title;
            // Nothing is awaited between Add and Remove, so the loader entry exists only while the
            // window is constructed.
            LoaderViewModel.Remove(key: loaderKey);
            oldSnapshotComparisonWindow.ShowDialog(VML.MainWindow);
            Close();
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without an OlderSnapshot, the current snapshot and the row flag keep their previous
            // values.
            if (SnapshotViewModel.OlderSnapshot != null)
            {
                SnapshotViewModel.CurrentSnapshot = SnapshotViewModel.OlderSnapshot;
                SnapshotViewModel.IsRowSelected = true;
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Detaches the selection handler once the window closes, so later changes to the grid
            // do not reach the view model.
            if (dataGrid != null)
                dataGrid.SelectionChanged -= DataGrid_SelectionChanged;
        }
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click toggles between Normal and Maximized; a minimized window is left
            // as it is.
            if (e.ClickCount == 2)
            {
                if (this.WindowState == WindowState.Normal)
                {
                    this.WindowState = WindowState.Maximized;
                }
                else if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
            }
        }
        private async void DeleteButton_ClickAsync(object sender, RoutedEventArgs e)
        {
            // The snapshot is removed only when the user answers Yes.
            if (MessageBox.Show(AppStrings.DeleteSnapShotMessege, AppStrings.DeleteSnapshotHeader, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await SnapshotViewModel.RemoveSelectedSnapshotAsync();
            }
        }
        private void SnapshotCellEdit(object sender, DataGridCellEditEndingEventArgs e)
        {
            var textBox = e.EditingElement as TextBox;
            if (textBox != null)
            {
                var editedValue = textBox.Text;
                // Empty or null edits are ignored, so a snapshot name is never set to empty.
                if (!string.IsNullOrEmpty(editedValue))
                {
                    // The rename runs on the thread pool and the UI thread blocks until it
                    // finishes, so the edit completes only after the name is updated; its
                    // continuations do not need the blocked UI thread.
                    Task.Run(async () =>
                    {
                        await SnapshotViewModel.EditSnapshotName(editedValue);
                    
                    }).GetAwaiter().GetResult(); //Wait until snapshot name is updated
                }
            }
        }
    }
}
