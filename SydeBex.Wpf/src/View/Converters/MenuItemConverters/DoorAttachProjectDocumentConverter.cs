/*
 * Drives a menu item's enabled state from a WPF multi-binding of page, template structures and
 * editing flag. It returns true only on the door page, with a structure named
 * AttachedProjectDocumentList and editing false.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters.MenuItemConverters
{
    /// <summary>
    /// If the selected door has the field AttachedProjectDocumentList and is not in edit mode then
    /// enable the menu option 'Attach File'
    /// </summary>
    public class DoorAttachProjectDocumentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool selectedDoorAttachProjectDocumentTeamplateStructure = false;
            if (values != null)
            {
                // Values are read by position, so values[0] must be a boxed BreadCrumbEnum and at
                // least three items must be bound.
                BreadCrumbEnum currentPage = (BreadCrumbEnum)values[0];
                // A non-bool value becomes null, and null never equals false in the final test, so
                // the item stays disabled.
                bool? isEditingSelectedDoor = values[2] as bool?;

                if (values[1] == null)
                {
                    return false;
                }
                else
                {
                    // An object whose type is named NamedObject counts as no collection; any other
                    // value is cast to ICollection<DoorTemplateStructure>.
                    ICollection<DoorTemplateStructure> DoorTemplateStructures = values[1].GetType().Name.Equals("NamedObject") ? null : (ICollection<DoorTemplateStructure>)values[1];

                    selectedDoorAttachProjectDocumentTeamplateStructure = DoorTemplateStructures != null && DoorTemplateStructures.Any(x => x.FieldName.Equals("AttachedProjectDocumentList"));
                }
                return currentPage == BreadCrumbEnum.DoorPage & selectedDoorAttachProjectDocumentTeamplateStructure == true && isEditingSelectedDoor == false;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
