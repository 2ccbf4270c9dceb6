using System.Collections.Generic;

namespace SydeBex.Wpf.UserControlHelpers
{
    /// <summary>
    /// The filter operations FilterViewModel calls on whichever grid filter is current.
    /// </summary>
    public interface IDataGridFilter
    {
        void ApplyFilters(List<string> filters);
        void RemoveFilter(string filterColumn);
        void RemoveFilters();
        List<string> GetColumnValues();
        bool CurrentFieldHasFilter();
    }
}
