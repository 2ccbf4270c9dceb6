/*
 * Filters the projects grid, taking the selected column from the project view model's selected
 * header. ApplyFilters adds the chosen values under that column and re-filters the grid directly.
 * No filter list or count is passed to the filter view model here.
 */
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGrid;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.UserControlHelpers
{
    public class ProjectFilter : BaseDataGridFilter, IDataGridFilter
    {
        private MBDataGrid _mbDataGrid;
        public ProjectFilter(MBDataGrid mbDataGrid)
        {
            _mbDataGrid = mbDataGrid;
        }
        public void ApplyFilters(List<string> filters)
        {
            filters.ForEach(AddFilter);
            _mbDataGrid.ApplyFilters();
        }

        public void RemoveFilter(string filterColumn)
        {
            var filter = Filters.FirstOrDefault(f => f.FieldName.Equals(filterColumn));
            if (filter != null)
            {
                Filters.Remove(filter);
            }
            // The grid drops the column and re-filters even when no entry was held here.
            _mbDataGrid.RemoveFilter(filterColumn);
            _mbDataGrid.ApplyFilters();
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
            _selectedColumn = ProjectViewModel.SelectedColumnHeader;
            if (_selectedColumn == null)
            {
                _selectedColumn = _mbDataGrid.Columns[0].SortMemberPath;
            }
            // A missing or empty column name, after the first column fallback, counts as already
            // filtered.
            if (string.IsNullOrEmpty(_selectedColumn))
            {
                return true;
            }
            return FilteredByCurrentField();
        }
        public List<string> GetColumnValues()
        {
            _selectedColumn = ProjectViewModel.SelectedColumnHeader;
            // There is no first column fallback here, so a null header yields an empty list from
            // the base method.
            return GetGridColumnValues(ProjectViewModel.ProjectsView);
        }

        public void RemoveFilters()
        {
            this.Filters.Clear();
            // Only the held entries and the grid's filters are cleared; no filter count is kept
            // for this grid.
            _mbDataGrid.ClearFilter();
        }

        protected override System.Windows.Controls.DataGrid GetDataGrid()
        {
            return _mbDataGrid;
        }
    }
}
