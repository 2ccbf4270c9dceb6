/*
 * Turns a master door-template column into a column for one language, copying its layout and flags
 * and choosing the header text for that language.
 */
using SydeBex.Wpf.Models;
using System.Linq;

namespace SydeBex.Wpf.Utils
{
    static class TemplateUtil
    {
        public static DoorTemplateStructure GetStructureFromMasterStructure(this MasterDoorTemplateStructure masterStructure, int languageId)
        {
            // Header takes the first entry matching languageId; if none matches, or its Header is
            // null, it takes the first entry in list order, and is null when the list is empty.
            DoorTemplateStructure structure = new DoorTemplateStructure
            {
                FieldName = masterStructure.FieldName,
                FieldType = masterStructure.FieldType,
                ColumnOrder = masterStructure.ColumnOrder,
                DefaultWidth = masterStructure.DefaultWidth,
                Header = masterStructure.LanguageHeaders.FirstOrDefault(h => h.Language == languageId)?.Header ?? masterStructure.LanguageHeaders.FirstOrDefault()?.Header,
                HasCode = masterStructure.HasCode,
                IsDoorPackage = masterStructure.IsDoorPackage,
                IsHardwarePackage = masterStructure.IsHardwarePackage,
                ReadOnly = masterStructure.ReadOnly
            };
            return structure;
        }
    }
}
