/*
 * Lists the filters active on the revisions grid in a flyout and lets the user remove them one at
 * a time. LoadFilters takes FilterViewModel.RevisionGridFilters and labels each one with a
 * localized column name and its value count. ShowAllFilters opens the flyout unless the door page
 * has errors. RemoveFilter drops a filter here and in FilterViewModel, then reapplies the
 * remaining filters to the revisions view.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.ViewModel.Flyouts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class RevisionFilterRemovalFlyoutViewModel : BaseViewModel
    {
        private ObservableCollection<Filter> _filtersList;

        public ObservableCollection<Filter> FiltersList
        {
            get => _filtersList;
            set
            {
                _filtersList = value;
                OnPropertyChanged(nameof(FiltersList));
            }
        }

        public void ShowAllFilters(UserControl page, string header)
        {
            // Both flyouts are hidden first, so the filter list replaces whatever was open.
            if (CanOpen())
            {
                VML.MainWindow.MBF.HideFlyout();
                VML.FlyoutsExtendedViewModel.HideFlyout();
                VML.FlyoutsViewModel.Header = header;
                VML.MainWindow.MBF.ShowFlyout(page);
            }
        }

        private bool CanOpen()
        {
            // Blocks opening only when the current page is the door page and its view reports
            // errors; on any other page opening is allowed.
            return (VML.NavigationViewModel.CurrentPage != BreadCrumbEnum.DoorPage || !VML.DoorViewModel.DoorViewHasErrors());
        }

        public void RemoveFilter(Filter filterItem)
        {
            // Matches by FieldName, not by reference. First throws if FiltersList has no filter
            // with that name.
            Filter filtertoRemove = FiltersList.First(f => f.FieldName.Equals(filterItem.FieldName));
            FiltersList.Remove(filtertoRemove);
            VML.FilterViewModel.RemoveFilters(filterItem.FieldName);
            // Removing the filter from FilterViewModel does not refresh the grid by itself;
            // ApplyCurrentFilters reruns the remaining filters.
            VML.FilterViewModel.RevisionsFilter.ApplyCurrentFilters();
        }

        public void LoadFilters()
        {
            // Maps each revision grid field name to its display label. Every filter's FieldName
            // must appear here, because First below throws on a missing key.
            List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("DoorNo", AppStrings.DoorNumber),
                new KeyValuePair<string, string>("DoorQty", AppStrings.DoorQuantity),
                new KeyValuePair<string, string>("FieldColumnHeaderName", AppStrings.FieldName),
                new KeyValuePair<string, string>("RevisionValue", AppStrings.Revision),
                new KeyValuePair<string, string>("OldValue", AppStrings.OldValue),
                new KeyValuePair<string, string>("NewValue", AppStrings.NewValue),
                new KeyValuePair<string, string>("OldQty", AppStrings.OldQuantity),
                new KeyValuePair<string, string>("NewQty", AppStrings.NewQuantity),
                new KeyValuePair<string, string>("OldSurface", AppStrings.OldSurface),
                new KeyValuePair<string, string>("NewSurface", AppStrings.NewSurface),
                new KeyValuePair<string, string>("UserName", AppStrings.UserName),
                new KeyValuePair<string, string>("RevisionDate", AppStrings.RevisionDate),
                new KeyValuePair<string, string>("Description", AppStrings.Description),
            };

            var filters = VML.FilterViewModel.RevisionGridFilters;

            if (filters != null)
            {
                foreach (var filter in filters)
                {
                    // The header is the label plus the value count. For example, a DoorNo filter
                    // with 3 values gets the DoorNumber label followed by " (3)".
                    filter.Header = $"{keyValuePairs.First(h => h.Key.Equals(filter.FieldName)).Value} ({filter.Values.Count()})";
                }
            }

            // Assigned even when null, in which case the list shows nothing. The headers were
            // changed in place on the same collection that FilterViewModel holds.
            FiltersList = filters;
        }
    }
}
