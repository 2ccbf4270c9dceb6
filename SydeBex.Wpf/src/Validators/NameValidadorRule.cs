/*
 * WPF validation rule that passes a bound value only when it is a non-empty string of word
 * characters, hyphens, dots or spaces.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace SydeBex.Wpf.Validators
{
    public class NameValidadorRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value as string;

            // Null and non-string values fail; for example "my_file 1.txt" passes and "a/b" fails.
            if (text != null && text.Length > 0 && new Regex("^[\\w\\-. ]+$").Match(text).Success)
            {
                return new ValidationResult(true, null);
            }
            // Failures carry no error content.
            return new ValidationResult(false, null);


        }
    }
}
