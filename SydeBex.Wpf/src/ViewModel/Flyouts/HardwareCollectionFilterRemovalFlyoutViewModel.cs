/*
 * Shows and edits the active filters of the hardware collection grid. LoadFilters takes the grid's
 * filter collection itself, gives each filter a readable column name and value count, and
 * publishes it as FiltersList. RemoveFilter drops one filter from that shared collection and from
 * the filter view model, then reapplies the rest. ShowAllFilters opens the flyout page unless the
 * door page has errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;

namespace SydeBex.Wpf.ViewModel.Flyouts
{

    public class HardwareCollectionFilterRemovalFlyoutViewModel : BaseViewModel
    {
        private ObservableCollection<Filter> _filtersList;
        public ObservableCollection<Filter> FiltersList
        {
            get => _filtersList;
            // Notifies on every assignment, even when the same instance is set again.
            set { _filtersList = value; OnPropertyChanged("FiltersList"); }
        }
        public void ShowAllFilters(UserControl page, string header)
        {
            if (CanOpen())
            {
                // Both flyouts are hidden before the new page is shown, so only one is open.
                VML.MainWindow.MBF.HideFlyout();
                VML.FlyoutsExtendedViewModel.HideFlyout();
                VML.FlyoutsViewModel.Header = header;
                VML.MainWindow.MBF.ShowFlyout(page);
            }
        }
        private bool CanOpen()
        {
            // Opening is refused only on the door page while it has validation errors; any other
            // page allows it.
            return !(VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage && VML.DoorViewModel.DoorViewHasErrors());
        }
        public void RemoveFilter(Filter filterItem)
        {
            // Matching is by field name, so the passed item need not be the same instance; First
            // throws if no filter has that name.
            Filter selectedFilter = FiltersList.First(f => f.FieldName.Equals(filterItem.FieldName));
            FiltersList.Remove(selectedFilter);
            VML.FilterViewModel.RemoveFilters(filterItem.FieldName);
            // After both removals, the remaining filters are applied again so the grid reflects
            // the change.
            VML.FilterViewModel.HardwareCollectionFilter.ApplyCurrentFilters();
        }
        public void LoadFilters()
        {
            // Maps grid field names to display labels; a filter whose FieldName is not one of
            // these eight keys makes First throw.
            List<KeyValuePair<string, string>> dicFilterValues = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("Header", AppStrings.Hardware),
                new KeyValuePair<string, string>("Content", AppStrings.Value),
                new KeyValuePair<string, string>("Qty", AppStrings.HardwareQuantity),
                new KeyValuePair<string, string>("LR", AppStrings.LR),
                new KeyValuePair<string, string>("Surface", AppStrings.Surface),
                new KeyValuePair<string, string>("D10", AppStrings.DoorWidth),
                new KeyValuePair<string, string>("Supplier", AppStrings.Supplier),
                new KeyValuePair<string, string>("Description", AppStrings.Description)
            };
            ObservableCollection<Filter> filterCollection = VML.FilterViewModel.HardwareCollectionGridFilters;
            if (filterCollection != null)
            {

                foreach (Filter filter in filterCollection)
                {
                    // For example, a Qty filter with three values gets the HardwareQuantity text
                    // followed by " (3)".
                    filter.Header = $"{dicFilterValues.First(h => h.Key.Equals(filter.FieldName)).Value} ({filter.Values.Count()})";
                }
            }

            // This assigns the very same collection object, so removals through FiltersList also
            // change HardwareCollectionGridFilters; a null collection leaves FiltersList null.
            FiltersList = filterCollection;
        }
    }
}
