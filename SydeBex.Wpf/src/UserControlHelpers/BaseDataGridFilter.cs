/*
 * Base for grid filters: it holds the per-column filter entries and the column the user last
 * chose. Subclasses set the selected column before adding values under it. GetGridColumnValues
 * reads that column from each row by reflection to build the sorted distinct values offered for
 * filtering.
 */
using SydeBex.Wpf.Models;
using SydeBex.WpfControls.MBDataGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;

namespace SydeBex.Wpf.UserControlHelpers
{
    public abstract class BaseDataGridFilter
    {
        protected ObservableCollection<Filter> _filters;
        protected string _selectedColumn;

        protected abstract DataGrid GetDataGrid();
        public ObservableCollection<Filter> Filters { get => _filters; set => _filters = value; }
        public BaseDataGridFilter()
        {
            _filters = new ObservableCollection<Filter>();
        }
        public bool FilteredByCurrentField()
        {
            // Entries are found with FieldName.Equals, so a null selected column matches none.
            var record = Filters.FirstOrDefault(f => f.FieldName.Equals(_selectedColumn));
            return record != null;
        }
        public void SetSelectedField(string selectedField)
        {
            _selectedColumn = selectedField;
        }
        protected List<string> GetGridColumnValues(CollectionView items)
        {
            List<string> values = new List<string>();
            if (!string.IsNullOrWhiteSpace(_selectedColumn))
            {
                // Only two levels of a dotted path are read: for "Customer.Name" the row's
                // Customer is read, then its Name, and any further segments are ignored.
                string[] fields = _selectedColumn.Split('.');
                foreach (var item in items)
                {
                    var prop = item.GetType().GetProperty(fields[0]);
                    if (prop != null)
                    {
                        var value = prop.GetValue(item);
                        if (fields.Length > 1)
                        {
                            // A null parent yields a null value; throws if the parent has no
                            // property named fields[1].
                            value = value?.GetType().GetProperty(fields[1]).GetValue(value);
                        }
                        if (value is DateTime)
                        {
                            // Dates are formatted as day.month.year with no time, so two times on
                            // the same day collapse into one value after Distinct.
                            value = String.Format("{0:dd.MM.yyyy}", value);
                        }
                        if (value != null)
                        {
                            string stringValue = value.ToString();
                            if (!string.IsNullOrEmpty(stringValue))
                            {
                                values.Add(stringValue);
                            }
                            else
                            {
                                // Null and empty values both end up as one empty entry, which
                                // sorts first.
                                values.Add(string.Empty);
                            }

                        }
                        else
                        {
                            values.Add(string.Empty);
                        }
                    }

                }
            }
            // Sorting is by string, so "10" comes before "9"; with no selected column the result
            // is an empty list.
            return values.Distinct().OrderBy(s => s).ToList();
        }
    }
}
