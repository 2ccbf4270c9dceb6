/*
 * Turns a bound Project into a bool for the view. The result is true only when the logged-in user
 * from UserViewModel appears in the project's UsersInProject with RoleId "1".
 */
using SydeBex.Wpf.Models;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    class ProjectAdminUserConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null) {
                Project project = value as Project;
                string loggedInUserId = UserViewModel.LoggedInUser.Id;
                // A project with no user list returns false, as does a null value.
                if (project.UsersInProject == null) {
                    return false;
                }
                return project.UsersInProject.Any(x => x.Id.Equals(loggedInUserId) && x.RoleId.Equals("1"));
            }
            return false;
        }

        /// <summary>
        /// One-way only, so bindings must not write back through this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
