/*
 * A dialog for picking two snapshots to compare, with all selection state held in the shared
 * SnapshotViewModel. Picking a newer snapshot in the first grid loads its older snapshots and
 * reveals the second grid. Picking an older snapshot there sets the older-selected flag. Compare
 * then builds the diffs and opens the results window. Clear resets both grids and hides the second
 * one, and a title-bar double-click toggles between maximized and normal.
 */
#pragma warning disable CA1416

using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.WpfControls.MBDataGrid;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for OldSnapshotComparisonWindow.xaml
    /// </summary>
    public partial class OldSnapshotComparisonWindow : MBWindow
    {
        public OldSnapshotComparisonWindow()
        {
            InitializeComponent();
            // SnapshotViewModel is reached through the static VML class, so values left by an
            // earlier instance of this window are cleared here before the user picks anything.
            SnapshotViewModel.IsVisibleDataGrid = Visibility.Hidden;
            SnapshotViewModel.IsOlderSnapShotSelected = false;
            dataGrid.SelectedItem = null;
            dataGrid2.SelectedItem = null;
            SnapshotViewModel.NewerSnapshot = null;
            SnapshotViewModel.OlderSnapshot = null;

            // Hooks the shared window template's mouse-down event so title-bar double-clicks reach
            // this window.
            ChildWindowTemplate.mouseButtonDown += TitleBar_MouseLeftButtonDown;
        }
           
        private async void DataGrid_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            if (SnapshotViewModel.NewerSnapshot != null)
            {
                SnapshotViewModel.IsNewerSnapShotSelected = true;
                // The second grid is shown only when loading succeeds; on false it keeps its
                // previous visibility.
                if (await SnapshotViewModel.GetOlderSnapshots())
                {
                    SnapshotViewModel.IsVisibleDataGrid = Visibility.Visible;
                    SnapshotViewModel.IsOlderSnapShotSelected = false;
                    if (dataGrid2 != null) 
                    {
                        // A new older list is loaded, so any earlier older pick is cleared and the
                        // flag stays false until the user chooses again.
                        dataGrid2.SelectedItem = null;
                    }
                }                
            }
        }

        private void OlderSnapshotDataGrid_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            if (SnapshotViewModel.OlderSnapshot != null)
            {
                SnapshotViewModel.IsOlderSnapShotSelected = true;
            }                      
        }
        private void ClearButton_Click(object sender,RoutedEventArgs e)
        {
            dataGrid.SelectedItem = null;
            dataGrid2.SelectedItem = null;
            SnapshotViewModel.IsNewerSnapShotSelected = false;
            SnapshotViewModel.IsOlderSnapShotSelected = false;
            SnapshotViewModel.IsVisibleDataGrid = Visibility.Hidden;
        }

        private async void CompareButton_Click(object sender,RoutedEventArgs e)
        {
            // The same key is passed to Remove, so the busy overlay entry added here is the one
            // cleared.
            string loaderKey = this.GetType().Name + '_' + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadingSnapshots, ActivitySeverity.High);
            SnapshotComparisonWindow snapshotcomparisonwindow = new SnapshotComparisonWindow
            {
                Title = AppStrings.Snapshot_SnapshotComparisonResultsWindow_Title
            };
            // Diffs are computed before the results window opens, and the overlay is removed
            // before it is shown.
            await SnapshotViewModel.SetDiffsForComparisonOf2Snapshots(); 
            LoaderViewModel.Remove(loaderKey);
            snapshotcomparisonwindow.ShowDialog(VML.MainWindow);
            // This window closes once the results dialog call returns.
            Close();
        }
        private void Window_Closed(object sender,EventArgs e)
        {
            if (dataGrid != null)
            {
                // Detaches the newer-grid handler so it does not fire on selection changes during
                // teardown.
                dataGrid.SelectionChanged -= DataGrid_SelectionChanged;
            }
        }
        private void TitleBar_MouseLeftButtonDown(object sender,MouseButtonEventArgs e)
        {
            // Only a double-click toggles; a minimized window is left unchanged.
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
    }
}
