/*
 * Filters the revision log grid, taking the selected column from the revision view model's
 * selected field. GetColumnValues, which falls back to the grid's first column, or
 * CurrentFieldHasFilter sets that column. ApplyFilters then adds the chosen values under it,
 * updates the grid, publishes the list to the filter view model and refreshes the revision log
 * filter count.
 */
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGridExtended;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.UserControlHelpers
{
    public class RevisionsFilter : BaseDataGridFilter, IDataGridFilter
    {
        MBDataGridExtended _dataGrid;
        public RevisionsFilter(MBDataGridExtended dataGrid)
        {
            _dataGrid = dataGrid;
        }
        public void ApplyFilters(List<string> filters)
        {
            // A value already listed for the column is added again.
            filters.ForEach(AddFilter);
            FilterViewModel.RevisionGridFilters = Filters;
            ApplyCurrentFilters();
        }
        public void ApplyCurrentFilters()
        {
            _dataGrid.ApplyFilters();
            SetFilterCount();
        }
        public void RemoveFilter(string filterColumn)
        {
            var filter = Filters.FirstOrDefault(f => f.FieldName.Equals(filterColumn));
            if (filter != null)
            {
                Filters.Remove(filter);
            }
            // This runs even when no entry was held, so the grid always drops the column and
            // re-filters.
            _dataGrid.RemoveFilter(filterColumn);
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

            _dataGrid.UpdateFilter(_selectedColumn, filter);
        }

        public bool CurrentFieldHasFilter()
        {
            _selectedColumn = RevisionViewModel.SelectedField;
            // There is no fallback to the first column here, so a null selected field reports no
            // filter.
            return FilteredByCurrentField();
        }

        public List<string> GetColumnValues()
        {
            _selectedColumn = RevisionViewModel.SelectedField;
            if (_selectedColumn == null)
            {
                // An empty field name is kept, and the base method then returns no values.
                _selectedColumn = _dataGrid.Columns[0].SortMemberPath;
            }
            return GetGridColumnValues(RevisionViewModel.RevisionCollectionView);
        }

        public void RemoveFilters()
        {
            this.Filters.Clear();
            _dataGrid.ClearFilter();
            SetFilterCount();
        }

        void SetFilterCount()
        {
            FilterViewModel.RevisionLogFilterCount = Filters.Count;
        }
        protected override System.Windows.Controls.DataGrid GetDataGrid()
        {
            return _dataGrid;
        }
    }
}
