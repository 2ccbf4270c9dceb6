/*
 * Two multi-value converters decide whether IFC tool controls are enabled for the current project.
 * Each takes the project as the first value and a bool as the second, and reads the logged-in user
 * from UserViewModel. Each requires a non-empty IfcId, a non-null user list and that user in it
 * with role id "1" or "3". The mappings grid also needs either the bool or a project IfcId, while
 * the import button needs both the bool and a non-empty IfcUniqueId. Any failed check returns
 * false, and ConvertBack throws.
 */
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    class IfcToolsMappingsGridEnableMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values[0] != null)
            {
                var _project = values[0] as Models.Project;
                if (_project != null)
                {
                    var loggedInUser = UserViewModel.LoggedInUser;
                    if (string.IsNullOrEmpty(_project.IfcId))
                    {
                        return false;
                    }
                    if (_project.UsersInProject != null)
                    {

                        // If the logged-in user is not among UsersInProject, item is null and the
                        // grid stays disabled.
                        var item = _project.UsersInProject.FirstOrDefault(u => u.Id.Equals(loggedInUser.Id));
                        // A null second value counts as false; a non-null one is cast straight to
                        // bool.
                        var hasIfcDataInRevit = values[1] != null ? (bool)values[1] : false;
                        // IfcId is already known to be non-empty here, so this is true, and the
                        // grid's result rests on the user's membership and role alone.
                        var hasIfcProjectInfo = _project.IfcId != null;

                        return item != null && (item.RoleId == "1" || item.RoleId == "3") && (hasIfcDataInRevit || hasIfcProjectInfo);
                    }

                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IfcToolsImportButtonEnableMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values[0] != null)
            {
                var _project = values[0] as Models.Project;
                if (_project != null)
                {
                    var loggedInUser = UserViewModel.LoggedInUser;
                    if (string.IsNullOrEmpty(_project.IfcId))
                    {
                        return false;
                    }
                    if (_project.UsersInProject != null)
                    {

                        var item = _project.UsersInProject.FirstOrDefault(u => u.Id.Equals(loggedInUser.Id));
                        var hasIfcDataInRevit = values[1] != null ? (bool)values[1] : false;
                        var hasIfcFile = !string.IsNullOrEmpty(_project.IfcUniqueId);

                        // For example, a member with role "3", the bool true and an empty
                        // IfcUniqueId gives false, so the button stays disabled.
                        return item != null && (item.RoleId == "1" || item.RoleId == "3") && hasIfcDataInRevit && hasIfcFile;
                    }

                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
