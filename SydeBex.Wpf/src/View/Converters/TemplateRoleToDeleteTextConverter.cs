/*
 * Picks the localised label for a template's delete action: Delete for an owner, Remove for
 * everyone else.
 */
using SydeBex.Wpf.Models.Templates;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    public class TemplateRoleToDeleteTextConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(value != null) {
                Template template = value as Template;
                string loggedInUserId = UserViewModel.LoggedInUser.Id;
                // A signed-in user not in the template's Users counts as a non-owner, since
                // FirstOrDefault then yields null.
                bool isOwner = template.Users.FirstOrDefault(u => u.UserId.Equals(loggedInUserId))?.Owner == true;

                // Non-owners only detach themselves from the template, so they see Remove. Owners
                // see Delete.
                if(!isOwner) {
                    return Properties.AppStrings.Remove;
                } else {
                    return Properties.AppStrings.Delete;
                }
            }
            // A null template yields null, leaving the bound text empty.
            return null;
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
