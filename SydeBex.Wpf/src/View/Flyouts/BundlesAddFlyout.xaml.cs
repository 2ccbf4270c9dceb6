/*
 * Code-behind for a flyout that builds a hardware package from the trimmed text in NameText and
 * passes it to the shared HardwareBundleViewModel when the add button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using SydeBex.Wpf.Models;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for BundlesAddFlyout.xaml
    /// </summary>
    public partial class BundlesAddFlyout : UserControl
    {
        public BundlesAddFlyout()
        {
            InitializeComponent();
        }

        private async void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Only Name is set, with surrounding whitespace removed.
            var hardwarePackage = new HardwarePackage { Name = NameText.Text.Trim() };

            HardwareBundleViewModel.AddHardwarePackageByProjectId(hardwarePackage);
        }
    }
}
