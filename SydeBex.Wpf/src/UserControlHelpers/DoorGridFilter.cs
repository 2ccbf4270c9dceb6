/*
 * Filters the doors grid, taking the selected column from the door view model's editing field.
 * GetColumnValues or CurrentFieldHasFilter sets that column. ApplyFilters then adds the chosen
 * values under it, updates the grid, publishes the list to the filter view model and refreshes the
 * count shown there.
 */
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGridExtended;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.UserControlHelpers
{
    public class DoorGridFilter : BaseDataGridFilter, IDataGridFilter
    {
        MBDataGridExtended _dataGrid;
        public DoorGridFilter(MBDataGridExtended grid)
        {
            _dataGrid = grid;
        }
        public void ApplyFilters(List<string> filters)
        {
            // Every value goes under the column selected earlier; a value already listed for that
            // column is added again.
            filters.ForEach(AddFilter);
            FilterViewModel.DoorGridFilters = Filters;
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
            // The grid drops the column and re-filters even when no entry for it was held here.
            _dataGrid.RemoveFilter(filterColumn);

            ApplyCurrentFilters();
        }
        void AddFilter(string col)
        {
            var exist = Filters.FirstOrDefault(f => f.FieldName.Equals(_selectedColumn));
            if (exist != null)
            {
                exist.Values.Add(col);
            }
            else
            {
                Filters.Add(new Models.Filter
                {
                    FieldName = _selectedColumn,
                    Values = new List<string>() { col }
                });
            }
            _dataGrid.UpdateFilter(_selectedColumn, col);
        }
        public List<string> GetColumnValues()
        {
            _selectedColumn = DoorViewModel.EditingField;
            // This column gets a fixed True/False choice instead of values read from the rows.
            if (!string.IsNullOrEmpty(_selectedColumn) && _selectedColumn.Equals("AttachedProjectDocumentList"))
            {
                return new List<string> { "True", "False" };
            }
            if (_selectedColumn == null)
            {
                // With no editing field, the first column's sort path is used; an empty field name
                // is kept, and then no values are returned.
                _selectedColumn = _dataGrid.Columns[0].SortMemberPath;
            }
            return GetGridColumnValues(DoorViewModel.DoorsView);
        }
        public void RemoveFilters()
        {
            this.Filters.Clear();
            _dataGrid.ClearFilter();
            SetFilterCount();
        }
        public void SetFilterCount()
        {
            // The count is of filtered columns, not values: two values on one column and one on
            // another give 2.
            FilterViewModel.DoorGridFilterCount = Filters.Count;
        }

        public bool CurrentFieldHasFilter()
        {
            // There is no first column fallback here, so a null editing field reports no filter.
            _selectedColumn = DoorViewModel.EditingField;
            return FilteredByCurrentField();
        }

        protected override System.Windows.Controls.DataGrid GetDataGrid()
        {
            return _dataGrid;
        }
    }
}
