using SydeBex.Wpf.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    /// <summary>
    /// Gives a role's name in the user's language, or its first name when it has none in that
    /// language.
    /// </summary>
    public class UserRoleTextConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is not UserRole role) {
                return null;
            }
            string languageId = Properties.Settings.Default.UserLanguage;
            RoleText text = role.RoleText.FirstOrDefault(t => t.LanguageId.ToString() == languageId) ?? role.RoleText.FirstOrDefault();
            return text?.Text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
