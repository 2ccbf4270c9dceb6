/*
 * Code-behind for a hardware bundle page: on construction it asks the shared view model to load
 * the current package's details, and its click handlers open an add flyout, delete bundle details
 * through the view model, or swap back to the previous page.
 */
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Input;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.ViewModel;
using Binding = System.Windows.Data.Binding;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridCellEditEndingEventArgs = System.Windows.Controls.DataGridCellEditEndingEventArgs;
using Grid = System.Windows.Controls.Grid;
using ListView = System.Windows.Controls.ListView;
using ToolTip = System.Windows.Controls.ToolTip;

namespace SydeBex.Wpf.View
{
    public partial class BundlePage : UserControl
    {
        private static bool isEdited = false;

        public BundlePage()
        {
            InitializeComponent();
            DisplayBundleDetails();
        }

        private void DisplayBundleDetails()
        {
            HardwarePackageViewModel viewModel = VML.HardwareBundleViewModel;
            // With no current package there is nothing to load, so the page shows without fetching
            // details.
            if (viewModel.CurrentHardwarePackage != null)
            {
                viewModel.GetHardwarePackageDetails();
            }
        }

        private void BundlesGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
           
        }

        private void OnCellEditing(object sender, DataGridCellEditEndingEventArgs e)
        {
         
        }
        
        private void BtnAddClicked(object sender, MouseButtonEventArgs e)
        {
            // The label stays disabled while the view model is prepared and the flyout is shown,
            // then is re-enabled.
            lblAdd.IsEnabled = false;
            BundleDetailsAddFlyout view = new BundleDetailsAddFlyout();
            VML.FlyoutsViewModel.Header = AppStrings.AddBundleDetails;
            VML.HardwareBundleViewModel.SetNewHardwareBundleDetails();
            VML.FlyoutsViewModel.ShowFlyoutLayered(view);
            lblAdd.IsEnabled = true;
        }
        
        private async void BtnDeleteClicked(object sender, MouseButtonEventArgs e)
        {
            lblDelete.IsEnabled = false;
            VML.HardwareBundleViewModel.DeleteHardwareBundleDetails();
            lblDelete.IsEnabled = true;
        }

        #region Navigation

        private void BtnBackClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Swaps the current and previous pages: after going from A to B, Previous=A and
            // Current=B; back shows A and sets Previous=B and Current=A, so pressing back again
            // returns to B.
            UserControl back = VML.PreviousPage;
            VML.MainWindow.MainContentContainer.ShowPage(back);
            VML.PreviousPage = VML.CurrentPage;
            VML.CurrentPage = back;
        }
        #endregion
    }
}
