/*
 * Resolves a field name to a header from the shared master door template structure, using the same
 * exact-then-".Content" lookup and picking the header whose language matches the current project's
 * language. When no header has that language, the first listed header is used instead.
 */
namespace SydeBex.Wpf.View.Converters;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using global::SydeBex.Wpf.Models;
using static global::SydeBex.Wpf.ViewModel.VML;

public class FieldNameToMasterHeaderConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value != null)
        {
            string fieldName = value as string;
            Project proj = ProjectViewModel.CurrentProject;
            MasterDoorTemplateStructure structure = DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(s => s.FieldName.Equals(fieldName));
            if (structure == null)
            {
                // Same fallback rule as the exact lookup, e.g. "Width" becomes "Width.Content".
                structure = DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(s => s.FieldName.Equals(fieldName + ".Content"));
            }

            if (structure != null)
            {
                // A null or empty LanguageHeaders list also takes this branch, and the
                // null-conditional chain then yields null.
                if (structure.LanguageHeaders?.FirstOrDefault(h => h.Language == proj.LanguageId) == null)
                {
                    return structure.LanguageHeaders?.FirstOrDefault()?.Header;
                }
                else
                {
                    // Reached only when a header for the project's language exists, so Header is
                    // read from a found entry.
                    return structure.LanguageHeaders?.FirstOrDefault(h => h.Language == proj.LanguageId).Header;
                }
            }
        }

        // Reached for a null value or when no structure matched either name.
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
