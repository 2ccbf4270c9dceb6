/*
 * Code-behind for a grid flyout that keeps HardwareBundleViewModel.CurrentHardwarePackage in step
 * with the row the user selects or edits, then opens the bundle page or removes the selection
 * through that shared view model. Selection changes and cell edits both write the current package,
 * and a static isEdited flag set by editing changes how later selection events are handled.
 */
using System.Windows;
using System.Windows.Controls;

using SydeBex.Wpf.Models;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGrid;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for BundlesFlyout.xaml
    /// </summary>
    public partial class BundlesFlyout : BaseUserControl
    {
        public BundlesFlyout()
        {
            InitializeComponent();
        }

        private void BtnShowContent_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled while the page is shown and re-enabled afterwards.
            BtnShowContent.IsEnabled = false;
            // Nothing opens unless a package is already current.
            if (HardwareBundleViewModel.CurrentHardwarePackage != null)
            {
                VML.MainWindow.ShowBundlePage();
            }
            BtnShowContent.IsEnabled = true;
        }

        private void HardwareBundleGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Once any cell edit has set the static flag, this syncing block is skipped in every
            // instance.
            if (!isEdited)
            {
                MBDataGrid grid = (MBDataGrid)sender;
                HardwarePackage selectedItem = (HardwarePackage)grid.SelectedItem;

                if (selectedItem != null)
                {
                    HardwareBundleViewModel.CurrentHardwarePackage = selectedItem;
                }
                else
                {
                    // A cleared selection is put back to the current package, so the grid keeps a
                    // row selected.
                    grid.SelectedItem = HardwareBundleViewModel.CurrentHardwarePackage;
                }
            }

            // This runs whatever the flag holds: clicking a cell in the third row makes that row's
            // package current.
            if (e.AddedCells != null && e.AddedCells.Count > 0)
                HardwareBundleViewModel.CurrentHardwarePackage = (HardwarePackage)e.AddedCells[0].Item;
        }

        private void onCellEdit(object sender, DataGridCellEditEndingEventArgs e)
        {
            var currentGridCellSelectionItem = this.BundleFlyoutGrid.SelectedItem;
            var currentCellItem = this.BundleFlyoutGrid.CurrentCell.Item;
            // The editing element's DataContext is the package bound to the row being edited.
            HardwareBundleViewModel.CurrentHardwarePackage =
                        (HardwarePackage)e.EditingElement.DataContext;
            isEdited = true;
        }

        /// <summary>
        /// Static, so one value is shared by all BundlesFlyout instances.
        /// </summary>
        private static bool isEdited = false;

        private async void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Disabled around the removal and re-enabled after the view model call returns.
            RemoveButton.IsEnabled = false;
            HardwareBundleViewModel.RemoveSelectedHardwareBundle();
            RemoveButton.IsEnabled = true;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
