/*
 * Supplies the text that the MBSeachTextBox search box matches each list item against, one class
 * per kind of item. Each GetSearchableText casts the object with "as" to one model or filter type
 * and returns one string from it, such as a name, a door number or a filter's SelectedField. The
 * classes hold no state and do not call each other, so each can be used on its own.
 */
using SydeBex.Wpf.Models.ResultObjects;
using SydeBex.Wpf.Models.Templates;
using SydeBex.WpfControls.MBSeachTextBox;

namespace SydeBex.Wpf.Models.Searchables
{
    public class DoorProjectDocumentSearchable : SydeBex.WpfControls.MBSeachTextBox.ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // The object must be a non-null DoorProjectDocument; any other type makes "as" yield
            // null, and reading the property then throws a NullReferenceException.
            return (searchableObject as DoorProjectDocument).ProjectDocumentName;
        }
    }

    /// <summary>
    /// SEARCHABLE FOR PROJECT SELECTION WINDOW.
    /// </summary>
    class ProjectSearchHelper : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Returns whichever text the ProjectFilter exposes as SelectedField, so the match
            // follows that field rather than a fixed project property.
            return (searchableObject as ProjectFilter).SelectedField;
        }
    }

    /// <summary>
    /// SEARCHABLE FOR PROJECTS OBJECTS.
    /// </summary>
    class ProjectSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as Project).Name;
        }
    }

    /// <summary>
    /// Searchable For users in project User Page.
    /// </summary>
    class ProjectUserSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Reads through two levels, so both the ProjectUser and its User must be non-null.
            return (searchableObject as ProjectUser).User.Name;
        }
    }

    /// <summary>
    /// SEARCHABLE FOR DOORS OBJECTS.
    /// </summary>
    class DoorSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as DoorFilter).SelectedField;
        }
    }

    /// <summary>
    /// SEARCHABLE FOR DOORS REVISION WINDOW.
    /// </summary>
    class RevisionSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as RevisionFilter).SelectedField;
        }
    }

    /// <summary>
    /// SEARCHABLE FOR EXCEL IMPORT COLUMN SELECTION WINDOW.
    /// </summary>
    class ExcelImportHeaderSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as ExcelImportHeaderFilter).SelectedField;
        }
    }

    public class DoorDuplicateSearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Matches on the door number alone, so two duplicate entries with the same number
            // return the same text.
            return (searchableObject as DoorDuplicateFilter).DoorNumber;
        }
    }

    class FilterSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Unlike the other classes, a non-string input does not throw here: "as" returns null
            // and that null is the result.
            return searchableObject as string;
        }
    }

    public class ProjectDocumentSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // As with the door variant, a null or differently typed object throws here instead of
            // returning an empty string.
            return (searchableObject as ProjectDocument).ProjectDocumentName;
        }
    }

    class ScreenSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as Screen).Name;
        }
    }

    class DoorPackageSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as DoorPackage).Name;
        }
    }

    class DoorPackageTemplateSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as DoorPackageTemplate).Name;
        }
    }

    class ScreenTemplateSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as ScreenTemplate).Name;
        }
    }

    class ScreenTemplateUsersSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Same mapping as UsersSearchable: a User is matched by Name only.
            return (searchableObject as User).Name;
        }
    }

    class HardwarePackageSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as HardwarePackage).Name;
        }
    }

    class UsersSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as User).Name;
        }
    }

    class HardwarePackageTemplateSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            // Builds one string from every hardware item's content followed by the template name,
            // so a search can hit either.
            HardwarePackageTemplate ht = searchableObject as HardwarePackageTemplate;

            string items = string.Empty;
            // An empty details collection skips the loop and leaves only the name; a null
            // collection throws.
            foreach (HardwarePackageDetails hpd in ht.HardwarePackageDetails)
            {
                // Each content is followed by a colon, so for contents "A" and "B" this builds
                // "A:B:".
                items += hpd.Hardware.Content + ":";
            }
            // Continuing the example, name "T" gives "A:B:T"; with no details the result is just
            // "T".
            return items + ht.Name;
        }
    }

    class HardwareCollectionSearchable : ISearchable
    {
        public string GetSearchableText(object searchableObject)
        {
            return (searchableObject as HardwareCollectionFilter).SelectedField;
        }
    }
}
