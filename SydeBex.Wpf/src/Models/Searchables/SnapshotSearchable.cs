/*
 * Returns a Snapshot's Name as search text; any other object, or null, throws
 * NullReferenceException.
 */
using SydeBex.WpfControls.MBSeachTextBox;

namespace SydeBex.Wpf.Models.Searchables {
    public class SnapshotSearchable : ISearchable {
        public string GetSearchableText(object searchableObject) {
            return (searchableObject as Snapshot).Name;
        }
    }
}
