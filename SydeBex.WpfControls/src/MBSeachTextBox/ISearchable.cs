/*
 * Declares one method that gives searchable text for any object.
 */
namespace SydeBex.WpfControls.MBSeachTextBox
{
    public interface ISearchable
    {
        string GetSearchableText(object searchableObject);
    }
}
