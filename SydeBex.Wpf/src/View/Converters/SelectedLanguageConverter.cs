/*
 * Mirrors the country converter, but the codes are strings: "2", "3" and "4" map to "se", "us" and
 * "dk". Anything else maps to "no".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    public class SelectedLanguageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string countryFlag = "no";
            if (value != null) {
                string country = (string)value;
                // String == compares by value, so "2" matches, but an int 2 would already have
                // failed the cast above.
                if(country == "2") {
                    countryFlag = "se";
                } else if(country == "3") {
                    countryFlag = "us";
                } else if(country == "4") {
                    countryFlag = "dk";
                }
            }
            return countryFlag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // The fallback is the string "1", so null or an unrecognised flag round-trips, for
            // example "xx" becomes "1" and then "no".
            string selectedLanguage = "1";
            if(value != null) {
                string selectedCountry = (string)value;
                if(selectedCountry.Equals("se")) {
                    selectedLanguage = "2";
                }else if(selectedCountry.Equals("us")) {
                    selectedLanguage = "3";
                }else if(selectedCountry.Equals("dk")) {
                    selectedLanguage = "4";
                }
            }
            return selectedLanguage;
        }
    }
}
