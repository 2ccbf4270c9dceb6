/*
 * Code-behind for a flyout that searches hardware collections and moves the main hardware
 * collection page to the chosen one. The constructor resets the searchable view's filter, fills
 * the flyout's list from the page grid's current items and attaches the search helper. When a
 * result is selected, the matching item in the page grid becomes current, is scrolled into view
 * and gets focus.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Utils;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for HardwareCollectionSearchFlyout.xaml
    /// </summary>
    public partial class HardwareCollectionSearchFlyout : BaseUserControl
    {
        public HardwareCollectionSearchFlyout()
        {
            InitializeComponent();

            HardwareCollectionSearchFlyoutViewModel.SearchableHardwareCollectionView.Filter = CollectionUtils.ResetFilter;

            InitializeVariables();

            MBSearchTextBox.SearchableHelper = new HardwareCollectionSearchable();
        }

        private void InitializeVariables()
        {
            // Items is the grid's view of its data, not the raw ItemsSource used for lookup below.
            var items = VML.HardwareCollectionPage.HardwareCollectionGrid.Items;
            HardwareCollectionSearchFlyoutViewModel.AddValuesHardwareCollectionFilterList(items);
        }

        private void HardwareCollectionSearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var filteredHardwareCollection = HardwareCollectionSearchFlyoutViewModel.SelectedHardwareCollection;
            if (filteredHardwareCollection != null)
            {
                // The match uses Id rather than reference, because the selected entry comes from
                // the flyout's own list. If no grid item has that Id, FirstOrDefault yields null,
                // and null is then set as current and scrolled to.
                var hardwareCollection = VML.HardwareCollectionPage.HardwareCollectionGrid.ItemsSource.OfType<HardwareCollection>().FirstOrDefault(x => x.Id.Equals(filteredHardwareCollection.Id));
                HardwareCollectionsViewModel.CurrentHardwareCollection = hardwareCollection;
                VML.HardwareCollectionPage.HardwareCollectionGrid.ScrollIntoView(hardwareCollection);
                VML.HardwareCollectionPage.HardwareCollectionGrid.Focus();
            }
        }
    }
}
