/*
 * Keeps one filter object for each grid (doors, hardware collection, revisions, project) and a
 * reference to whichever one is current. A grid's filter is built when the matching Set...Grid
 * method receives that grid. ShowFilter picks the current filter and checks that its field has no
 * filter yet. It then fills GridColumnValues from that filter and opens the filter flyout.
 * ApplyFilters and RemoveFilters forward to the current filter, so SetCurrentFilter must run after
 * the matching Set...Grid call, or the current filter is null.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.ViewModel;
using SydeBex.WpfControls.MBDataGrid;
using SydeBex.WpfControls.MBDataGridExtended;
using SydeBex.Wpf.UserControlHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using SydeBex.Wpf.Properties;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    public class FilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays null until SetCurrentFilter assigns a filter that has already been built;
        /// ApplyFilters and both RemoveFilters overloads check it for null first.
        /// </summary>
        private IDataGridFilter _currentDataGridFilter;
        public DoorGridFilter DoorGridFilter;
        public HardwareCollectionFilter HardwareCollectionFilter;
        public RevisionsFilter RevisionsFilter;
        private ProjectFilter _projectFilter;

        private FilterFlyout _filterPage;
        private CollectionView _filterCollectionView;

        ObservableCollection<Models.Filter> _doorGridFilters;

        ObservableCollection<Models.Filter> _hardwareCollectionGridFilters;

        ObservableCollection<Models.Filter> _revisionGridFilters;

        private int _doorGridFilterCount = 0;
        private int _revisionLogFilterCount = 0;
        private int _hardwareCollectionFilterCount = 0;

        #region "Properties"
        /// <summary>
        /// Builds the flyout on first read and reuses it afterwards. Every read also calls
        /// OnOpenFlyout, so reading this property in ShowFilter prepares the flyout before it is
        /// shown.
        /// </summary>
        public FilterFlyout FilterPage
        {
            get
            {
                if (_filterPage == null)
                    _filterPage = new FilterFlyout();
                _filterPage.OnOpenFlyout();
                return _filterPage;
            }
        }

        public CollectionView FilterCollectionView
        {
            get
            {
                return _filterCollectionView;
            }
            set
            {
                _filterCollectionView = value;
                OnPropertyChanged("FilterCollectionView");
            }

        }

        #endregion
        public ObservableCollection<string> gridColumnValues { get; set; }
        /// <summary>
        /// Raises a change only when a different collection instance is assigned. The constructor
        /// assigns an empty collection, so GetColumnValues can call Clear without a null check.
        /// </summary>
        public ObservableCollection<string> GridColumnValues
        {
            get { return gridColumnValues; }

            set
            {
                if (value != gridColumnValues)
                {
                    gridColumnValues = value;
                    OnPropertyChanged("GridColumnValues");
                }
            }

        }
        /// <summary>
        /// Passed unchanged to the current filter by ApplyFilters; nothing in this class assigns
        /// it, so it holds whatever a caller set, or null.
        /// </summary>
        public List<String> SelectedFilters { get; set; }
        #region "Constructor"

        public FilterViewModel()
        {
            GridColumnValues = new ObservableCollection<string>();
        }
        #endregion

        #region "Public Functions"

        /// <summary>
        /// Replaces any earlier door filter and clears its filtering at once. If the door filter
        /// was already current, _currentDataGridFilter still refers to the old object until
        /// SetCurrentFilter runs again.
        /// </summary>
        public void SetDoorGrid(MBDataGridExtended doorGird)
        {
            DoorGridFilter = new DoorGridFilter(doorGird);
            DoorGridFilter.RemoveFilters();
        }
        /// <summary>
        /// Unlike the door and revisions setters, this one does not call RemoveFilters on the new
        /// filter.
        /// </summary>
        public void SetHardwareCollectionGrid(MBDataGrid mbDataGrid)
        {
            HardwareCollectionFilter = new HardwareCollectionFilter(mbDataGrid);
        }
        public void SetProjectFilterGrid(MBDataGrid mbDataGrid)
        {
            _projectFilter = new ProjectFilter(mbDataGrid);
        }
        public void SetRevisionsGrid(MBDataGridExtended revisionsGrid)
        {
            RevisionsFilter = new RevisionsFilter(revisionsGrid);
            RevisionsFilter.RemoveFilters();
        }
        /// <summary>
        /// Copies the field that matches filterType; that field is null if its grid was never set.
        /// A type with no matching branch leaves the current filter unchanged.
        /// </summary>
        public void SetCurrentFilter(Wpf.ViewModel.Filtering.CurrentFilterType filterType)
        {
            if (filterType == Wpf.ViewModel.Filtering.CurrentFilterType.DOOR_GRID)
            {
                _currentDataGridFilter = DoorGridFilter;
            }
            else if (filterType == Wpf.ViewModel.Filtering.CurrentFilterType.HARDWARE_COLLECTION_GRID)
            {
                _currentDataGridFilter = HardwareCollectionFilter;
            }
            else if (filterType == Wpf.ViewModel.Filtering.CurrentFilterType.REVISIONS)
            {
                _currentDataGridFilter = RevisionsFilter;
            }
            else if (filterType == Wpf.ViewModel.Filtering.CurrentFilterType.PROJECT_GRID)
            {
                _currentDataGridFilter = _projectFilter;
            }
        }
        /// <summary>
        /// Refills the existing collection in place rather than replacing it, so bindings keep the
        /// same instance. It then assigns its default view, which raises FilterCollectionView's
        /// change notification.
        /// </summary>
        public void GetColumnValues()
        {
            GridColumnValues.Clear();
            GridColumnValues.AddAll(_currentDataGridFilter.GetColumnValues());
            FilterCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(GridColumnValues);
        }
        public ObservableCollection<Models.Filter> DoorGridFilters
        {
            get
            {
                return _doorGridFilters;
            }
            set
            {
                _doorGridFilters = value;
                OnPropertyChanged("DoorGridFilters");
            }
        }
        public ObservableCollection<Models.Filter> HardwareCollectionGridFilters
        {
            get
            {
                return _hardwareCollectionGridFilters;
            }
            set
            {
                _hardwareCollectionGridFilters = value;
                OnPropertyChanged("HardwareCollectionGridFilters");
            }
        }
        /// <summary>
        /// To load the RevisionGridFilters.
        /// </summary>
        public ObservableCollection<Models.Filter> RevisionGridFilters
        {
            get
            {
                return _revisionGridFilters;
            }
            set
            {
                _revisionGridFilters = value;
                OnPropertyChanged("RevisionGridFilters");
            }
        }

        public int DoorGridFilterCount
        {
            get
            {
                return _doorGridFilterCount;
            }
            set
            {
                _doorGridFilterCount = value;
                OnPropertyChanged("DoorGridFilterCount");
            }
        }
       
        /// <summary>
        /// To load the number of filters in RevisionLog.
        /// </summary>
        public int RevisionLogFilterCount
        {
            get
            {
                return _revisionLogFilterCount;
            }
            set
            {
                _revisionLogFilterCount = value;
                OnPropertyChanged("RevisionLogFilterCount");
            }
        }
        public int HardwareCollectionFilterCount
        {
            get
            {
                return _hardwareCollectionFilterCount;
            }
            set
            {
                _hardwareCollectionFilterCount = value;
                OnPropertyChanged("HardwareCollectionFilterCount");
            }
        }
        public void ApplyFilters()
        {
            if (_currentDataGridFilter != null)
            {
                // The key is the type name, an underscore and the caller's name, for example
                // "FilterViewModel_" followed by that name. The same key is used to remove the
                // loader entry once filtering finishes.
                String loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
                VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low);
                _currentDataGridFilter.ApplyFilters(SelectedFilters);
                VML.LoaderViewModel.Remove(loaderKey);
            }
        }
        public void RemoveFilters()
        {
            // Picks the page's own filter from the current page, but only while a current filter
            // exists. The current filter is then cleared as well, so when both are the same object
            // its RemoveFilters runs twice.
            if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
            {
                if ( _currentDataGridFilter!=null)
                    DoorGridFilter.RemoveFilters();
            }
            else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.ProjectPage)
            {
                if (_currentDataGridFilter != null)
                    _projectFilter.RemoveFilters();
            }
            else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.RevisionPage)
            {
                if (_currentDataGridFilter != null)
                    RevisionsFilter.RemoveFilters();
            }
            else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.HardwareCollectionPage)
            {
                if (_currentDataGridFilter != null)
                    HardwareCollectionFilter.RemoveFilters();
            }
            if (_currentDataGridFilter != null)
            {
                _currentDataGridFilter.RemoveFilters();
            }
        }
        /// <summary>
        /// Clears the filter on one column of the current filter only, and does nothing when no
        /// filter is current.
        /// </summary>
        public void RemoveFilters(String filterColumn)
        {
            if (_currentDataGridFilter != null)
            {
                _currentDataGridFilter.RemoveFilter(filterColumn);
            }
        }
        /// <summary>
        /// Returns true only when the current filter's field has no filter yet. It relies on
        /// SetCurrentFilter having chosen a filter.
        /// </summary>
        public bool IsFilterViewAllowed()
        {
            return !_currentDataGridFilter.CurrentFieldHasFilter();
        }
        public async System.Threading.Tasks.Task<bool> ShowFilter(Wpf.ViewModel.Filtering.CurrentFilterType filterType)
        {
            // Selects the filter through MBWorker.RunAsync and awaits it, so the check below sees
            // the new selection. The steps after it go through VML.FilterViewModel rather than
            // this instance. The method returns true on every path, whether or not the flyout
            // opens.
            await MBWorker.RunAsync(() => { VML.FilterViewModel.SetCurrentFilter(filterType); });
            if (VML.FilterViewModel.IsFilterViewAllowed())
            {
                VML.FilterViewModel.GetColumnValues();
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(FilterPage, AppStrings.Filter);
            }
            return true;
        }
        #endregion
    }
}
