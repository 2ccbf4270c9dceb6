/*
 * Holds the door-grid filters shown in a removal flyout and lets the user drop them one at a time.
 * LoadFilters relabels the filters held by VML.FilterViewModel and exposes that same collection as
 * FiltersList. RemoveFilter then removes an entry from both places and reapplies the grid filters.
 * ShowAllFilters opens the flyout only when CanOpen allows it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class DoorFilterRemovalFlyoutViewModel : BaseViewModel
    {
        private ObservableCollection<Filter> _filtersList;
        public ObservableCollection<Filter> FiltersList
        {
            get => _filtersList;
            set
            {
                _filtersList = value;
                OnPropertyChanged("FiltersList");
            }
        }

        /// <summary>
        /// Both the main and the extended flyouts are hidden first, then the header is set and the
        /// page is shown through MBF.
        /// </summary>
        public void ShowAllFilters(UserControl page, string header)
        {
            if (CanOpen())
            {
                VML.MainWindow.MBF.HideFlyout();
                VML.FlyoutsExtendedViewModel.HideFlyout();
                VML.FlyoutsViewModel.Header = header;
                VML.MainWindow.MBF.ShowFlyout(page);
            }
        }

        bool CanOpen()
        {
            // Opening is blocked only while the door page is current and its view reports errors;
            // on any other page this returns true.
            return VML.NavigationViewModel.CurrentPage != BreadCrumbEnum.DoorPage || !VML.DoorViewModel.DoorViewHasErrors();
        }

        public void RemoveFilter(Filter filterItem)
        {
            // Matching is by FieldName, not by reference; First throws InvalidOperationException
            // if no entry matches.
            var filter2Remove = FiltersList.First(f => f.FieldName.Equals(filterItem.FieldName));
            FiltersList.Remove(filter2Remove);
            VML.FilterViewModel.RemoveFilters(filterItem.FieldName);
            VML.FilterViewModel.DoorGridFilter.ApplyCurrentFilters();
        }

        public void LoadFilters()
        {
            var templateFilters = VML.FilterViewModel.DoorGridFilters;
            if (templateFilters != null)
            {
                var projectTemplate = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.ToList();
                foreach (var filter in templateFilters)
                {
                    var templateColumn = projectTemplate.FirstOrDefault(f => f.FieldName.Equals(filter.FieldName));
                    if (templateColumn != null)
                    {
                        // The label is rebuilt from the column header each time, so reloading does
                        // not stack counts: header "Width" with three values gives "Width (3)". A
                        // filter whose field is not in the door structure keeps its current
                        // Header.
                        filter.Header = $"{templateColumn.Header} ({filter.Values.Count()})";
                    }
                }
            }
            FiltersList = templateFilters;
        }
    }
}
