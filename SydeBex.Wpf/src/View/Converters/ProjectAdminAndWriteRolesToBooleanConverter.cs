/*
 * Returns true when the logged-in user, found by Id in the bound project's UsersInProject, has
 * role id "1" or "3". It returns false for a null or non-project value, a null user list or any
 * other role; ConvertBack throws.
 */
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters
{
    public class ProjectAdminAndWriteRolesToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var _project = value as Models.Project;
                if (_project != null)
                {
                    // The current user is read from static view-model state on each call, not
                    // passed in through the binding.
                    var loggedInUser = UserViewModel.LoggedInUser;
                    if (_project.UsersInProject != null)
                    {

                        // A user missing from UsersInProject gives a null item, and the result
                        // is then false.
                        var item = _project.UsersInProject.FirstOrDefault(u => u.Id.Equals(loggedInUser.Id));
                        return item != null && (item.RoleId == "1" || item.RoleId == "3");
                    }

                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotImplementedException();
        }
    }
}
