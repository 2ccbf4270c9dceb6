using SydeBex.Wpf.Models;
using System.Linq;

namespace SydeBex.Wpf.ViewModel.Filters
{
    /// <summary>
    /// Collection view filters for the fields offered to a door template.
    /// </summary>
    public class DoorTemplateFilters
    {
        /// <summary>
        /// Leaves out the quantity and surface fields ("Frame.Qty", "Frame.Surf") whose content
        /// field is a screens field, because adding that content field adds them too.
        /// </summary>
        public bool TemplateSelectionFieldFilter(object item)
        {
            var parts = ((TemplateSelectionField)item).Field.FieldName.Split('.');
            if (parts.Length < 2 || (parts[1] != "Qty" && parts[1] != "Surf"))
            {
                return true;
            }
            return !VML.DoorTemplateViewModel.MasterTemplateStructure.Any(f => f.FieldName == parts[0] + ".Content" && f.FieldType == DoorFieldType.SCREENS);
        }
    }
}
