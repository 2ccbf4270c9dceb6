/*
 * Runs the door search flyout. On construction it resets the filter on the searchable door view,
 * builds the filter list from the door page grid's current items, and attaches a door search
 * helper to the search box. When an entry is picked, its Id is looked up in the view model's
 * doors, that door becomes current, and the grid scrolls to it and takes focus. Errors during
 * selection are logged and set a project-level error flag.
 */
namespace SydeBex.Wpf.View.Flyouts
{
    using System;
    using System.Linq;
    using Models;
    using Models.ResultObjects;
    using Models.Searchables;
    using System.Windows.Controls;
    using static ViewModel.VML;
    using Utils;

    /// <summary>
    /// Interaction logic for SearchFlyout.xaml
    /// </summary>
    public partial class SearchFlyout
    {
        public SearchFlyout()
        {
            InitializeComponent();
            // The filter is reset before the list is filled, so the view does not keep an earlier
            // search's filter.
            DoorSearchFlyoutViewModel.SearchableDoorCollectionView.Filter = CollectionUtils.ResetFilter;
            InitializeVariables();
            MBSearchTextBox.SearchableHelper = new DoorSearchable();
        }

        /// <summary>
        /// This method initializes variables.
        /// </summary>
        private void InitializeVariables()
        {
            // The door page grid must already exist, because its items are read here.
            ItemCollection DoorCollection = DoorPage.DoorsGrid.Items;
            DoorSearchFlyoutViewModel.AddValuesDoorFilterList(DoorCollection);
        }

        /// <summary>
        /// This method occurs when another Door is selected from the list.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void DoorSearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoorFilter filteredDoor = null;
            try
            {
                filteredDoor = DoorSearchFlyoutViewModel.SelectedSearchabledDoor;
                if (filteredDoor != null)
                {
                    DoorPage.DoorsGrid.Focus();
                    // FirstOrDefault gives null when no door has a matching Id.
                    var door = DoorViewModel.Doors.Where(x => x.Id.Equals(filteredDoor.Id)).FirstOrDefault();
                    DoorViewModel.CurrentDoor = door;
                    DoorPage.DoorsGrid.ScrollIntoView(door);
                    DoorPage.DoorsGrid.Focus();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown.
                Logger.Error(ex, "DoorSearchGrid_SelectionChanged");
                ErrorViewModel.ProjectLevelError = true;
            }
        }
    }
}
