/*
 * Filters the hardware collection grid. It takes the selected column from the hardware collections
 * view model's selected header and falls back to the grid's first column. GetColumnValues or
 * CurrentFieldHasFilter sets that column before ApplyFilters adds the chosen values under it.
 * ApplyFilters also updates the grid, publishes the list to the filter view model and refreshes
 * the filter count there.
 */
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGrid;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.UserControlHelpers
{
    public class HardwareCollectionFilter : BaseDataGridFilter, IDataGridFilter
    {
        private MBDataGrid _mbDataGrid;
        public HardwareCollectionFilter(MBDataGrid mbDataGrid)
        {
            _mbDataGrid = mbDataGrid;
        }
        public void ApplyFilters(List<string> filters)
        {
            // Each value is appended under the current column, including a value already listed.
            filters.ForEach(AddFilter);
            FilterViewModel.HardwareCollectionGridFilters = Filters;
            ApplyCurrentFilters();
        }
        public void ApplyCurrentFilters()
        {
            _mbDataGrid.ApplyFilters();
            SetFilterCount();
        }
        public void RemoveFilter(string filterColumn)
        {
            var filter = Filters.FirstOrDefault(f => f.FieldName.Equals(filterColumn));
            if (filter != null)
            {
                Filters.Remove(filter);
            }
            // The grid drops the column and re-filters even if no entry was held here.
            _mbDataGrid.RemoveFilter(filterColumn);
            ApplyCurrentFilters();
        }
        public void AddFilter(string filter)
        {
            var exist = Filters.FirstOrDefault(f => f.FieldName.Equals(_selectedColumn));
            if (exist != null)
            {
                exist.Values.Add(filter);
            }
            else
            {
                Filters.Add(new Models.Filter
                {
                    FieldName = _selectedColumn,
                    Values = new List<string> { filter }
                });
            }
            _mbDataGrid.UpdateFilter(_selectedColumn, filter);
        }

        public bool CurrentFieldHasFilter()
        {
            _selectedColumn = HardwareCollectionsViewModel.SelectedColumnHeader;
            if (_selectedColumn == null)
            {
                _selectedColumn = _mbDataGrid.Columns[0].SortMemberPath;
            }
            // When neither the header nor the first column gives a name, true is returned, as if
            // that column were already filtered.
            if (string.IsNullOrEmpty(_selectedColumn))
            {
                return true;
            }
            return FilteredByCurrentField();
        }
        public List<string> GetColumnValues()
        {
            _selectedColumn = HardwareCollectionsViewModel.SelectedColumnHeader;
            if (_selectedColumn == null)
            {
                _selectedColumn = _mbDataGrid.Columns[0].SortMemberPath;
            }
            // Values are read from the view model's collection view, not from the grid's own
            // items.
            return GetGridColumnValues(HardwareCollectionsViewModel.HardwareCollectionView);
        }

        public void RemoveFilters()
        {
            this.Filters.Clear();
            _mbDataGrid.ClearFilter();
            SetFilterCount();
        }
        void SetFilterCount()
        {
            // Counts filtered columns, not values.
            FilterViewModel.HardwareCollectionFilterCount = Filters.Count;
        }
        protected override System.Windows.Controls.DataGrid GetDataGrid()
        {
            return _mbDataGrid;
        }
    }
}
