/*
 * Turns a bound field name into its display header by searching the current project's door
 * structure list, trying the exact name first and then the name with ".Content" appended;
 * conversion runs one way only.
 */
namespace SydeBex.Wpf.View.Converters;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using global::SydeBex.Wpf.Models;
using static global::SydeBex.Wpf.ViewModel.VML;

class FieldNameToHeaderConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value != null)
        {
            // A non-string value yields a null fieldName, which matches no exact name, so only
            // ".Content" is tried afterwards.
            string fieldName = value as string;
            DoorTemplateStructure structure = ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(fieldName));
            if (structure == null)
            {
                // Fallback example: "Width" with no exact match is retried as "Width.Content".
                structure = GetStrctureWithContentPrefix(fieldName);
            }

            if (structure == null)
            {
                // Neither lookup matched, so the binding receives null.
                return null;
            }

            return structure.Header;
        }

        return null;
    }

    private DoorTemplateStructure GetStrctureWithContentPrefix(string fieldName)
    {
        return ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(fieldName + ".Content"));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
