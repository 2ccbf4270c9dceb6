/*
 * Multi-value converter whose input order is fixed: values[0] is the selected users and values[1]
 * is the Template. It returns true when at least one user is selected and the logged-in user is
 * not among them as a template owner.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    public class SelectedUsersToNotOwnerConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // A null first value, one that is not an ICollection<User>, an empty selection or a
            // null template all yield false.
            if(values[0] != null) {
                if(values[0] is not ICollection<User> selectedUsers) {
                    return false;
                }
                if(selectedUsers.Count > 0 && values[1] != null) {
                    Template template = values[1] as Template;
                    return !selectedUsers.Any(u => IsTemplateOwner(u, template));
                }
            }
            return false;
        }

        private bool IsTemplateOwner(User user, Template template) {
            User loggedInUser = UserViewModel.LoggedInUser;
            // UserId must equal both the candidate's Id and the logged-in user's Id. So only a
            // selected logged-in user who has Owner set to true counts.
            return template.Users.Any(u => u.UserId.Equals(user.Id) && u.Owner == true && u.UserId.Equals(loggedInUser.Id));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
