/*
 * Decides whether a field's menu shows on the door grid by mapping a field name to a Visibility.
 * The menu is visible only if the user is not read-only in the current project (DoorBundle and HB
 * are exempt), the field is not in the restricted list, and it appears in the project's door
 * structure without ".Qty" in its name. It must also be editable, or be DoorBundle or HB.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.View.Converters
{
    public class CurrentFieldToMenuVisibleConverter : IValueConverter
    {
        /// <summary>
        /// readOnlyUser cannot change door field data on scheduling UI, except first 2rd columns which is doorBundle and HB and the status bar inside those 2 column
        /// </summary>
        private bool IsReadOnlyUser()
        {
            // Reads shared static view-model state, so CurrentProject and LoggedInUser must
            // already be set when the grid binds or this throws.
            var projectUsers = ProjectViewModel.CurrentProject.UsersInProject;
            var loginUser = UserViewModel.LoggedInUser;
            // A logged-in user missing from the project's user list counts as not read-only.
            var isReadOnlyUser = projectUsers.Any(u => u.Id == loginUser.Id & u.RoleId == "2");
            return isReadOnlyUser;
        }

        /// <summary>
        /// Names whose menu stays hidden for every user, even when the door structure marks them
        /// editable.
        /// </summary>
        private static List<string> restrictedFields = new List<string>() { "DoorNo", "DoorQty", "AttachedProjectDocumentList", "D11Qty" };

        public object Convert(object fieldName, Type targetType, object parameter, CultureInfo culture)
        {
            if (fieldName != null)
            {
                // The role check runs before any field lookup, so read-only users never see a menu
                // on any field other than DoorBundle and HB.
                if (IsReadOnlyUser() && (fieldName as string) != "DoorBundle" && (fieldName as string) != "HB")
                {
                    return Visibility.Collapsed;
                }

                string editingField = fieldName as string;
                if (restrictedFields.Contains(editingField))
                {
                    return Visibility.Collapsed;
                }


                // The match is exact and case-sensitive, and a name missing from the door
                // structure falls to the final else and hides the menu.
                var fieldStructure = ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(f => f.FieldName.Equals(editingField));
                if (fieldStructure != null)
                {
                    // For example, a structure entry named "Frame.Qty" is hidden even when it is
                    // editable.
                    if (fieldStructure.FieldName.Contains(".Qty"))
                    {
                        return Visibility.Collapsed;
                    }
                    bool readOnly = fieldStructure.ReadOnly;

                    if (readOnly)
                    {
                        // A read-only HB field still shows its menu, while any other read-only
                        // field does not.
                        return editingField == "DoorBundle" || editingField == "HB" ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            // A null field name hides the menu.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so the binding must not be TwoWay.
            throw new NotImplementedException();
        }

    }
}
