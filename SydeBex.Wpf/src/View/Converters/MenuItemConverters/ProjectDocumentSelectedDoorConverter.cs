/*
 * Enables a menu item from a WPF multi-binding of page, selected doors and template structures. It
 * returns true only when exactly one door is selected on the door page and a structure named
 * AttachedProjectDocumentList exists.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters.MenuItemConverters
{
    /// <summary>
    /// This convertes to identify if the selected project document page has one and only one door selected to enable the menu item that
    /// will attach the doors choosen into the projecte document
    /// </summary>
    public class ProjectDocumentSelectedDoorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool selectedDoorAttachProjectDocumentTeamplateStructure = false;
            if (values != null)
            {
                BreadCrumbEnum currentPage = (BreadCrumbEnum)values[0];
                // A value that is not an ObservableCollection<Door> becomes null, which makes the
                // result false.
                ObservableCollection<Door> selectedDoors = values[1] as ObservableCollection<Door>;
                // A null third value, or one whose type is named NamedObject, ends the check with
                // false.
                if(values[2] == null || values[2] != null && values[2].GetType().Name.Equals("NamedObject"))
                {
                    return false;
                }
                else
                {
                    // Structures are read only off the home page with doors selected; otherwise
                    // the flag stays false.
                    ICollection<DoorTemplateStructure> DoorTemplateStructures = currentPage != BreadCrumbEnum.HomePage && selectedDoors != null ? (ICollection<DoorTemplateStructure>)values[2] : null;

                    selectedDoorAttachProjectDocumentTeamplateStructure = DoorTemplateStructures != null && DoorTemplateStructures.Any(x => x.FieldName.Equals("AttachedProjectDocumentList"));
                }
                // Example: two selected doors give Count 2, so the result is false even on the
                // door page.
                return selectedDoors != null && selectedDoors.Count == 1 && currentPage == BreadCrumbEnum.DoorPage & selectedDoorAttachProjectDocumentTeamplateStructure == true;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
