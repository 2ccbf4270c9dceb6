/*
 * Shows a snapshot comparison grid that can be exported, through ExportSnapshotDiffToExcel, behind
 * a loading overlay. Double-clicking the title bar, relayed from the window template, switches
 * between normal and maximized.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBButton;
using SydeBex.WpfControls.MBDataGrid;
using System;
using System.Windows;
using System.Windows.Input;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for SnapshotComparisonWindow.xaml
    /// </summary>
    public partial class SnapshotComparisonWindow : MBWindow
    {
        public SnapshotComparisonWindow()
        {
            InitializeComponent();
            // The title bar belongs to the window template, so its mouse-down event is routed
            // here.
            ChildWindowTemplate.mouseButtonDown += TitleBar_MouseLeftButtonDown;
        }

        private async void ExportDataToExcel(object sender, RoutedEventArgs e)
        {
            // Export the snapshot comparison grid to excel
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("ExportDataToExcel") + ")-1";
            // The overlay key joins the window type and caller name; it is removed once the export
            // has finished.
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayExportReport, ActivitySeverity.Low);

            await ExportToExcelViewModel.ExportSnapshotDiffToExcel(dataGrid, null);

            LoaderViewModel.Remove(loaderKey);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click switches between Normal and Maximized; a minimized window is left
            // unchanged.
            if (e.ClickCount == 2)
            {
                if (WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Maximized;
                }
                else if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
            }
        }
    }
}
