/*
 * Maps an integer country code to a two-letter flag code and back. Codes 2, 3 and 4 map to "se",
 * "us" and "dk". Any other code, and null, map to "no".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters {
    public class SelectedCountryConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string countryFlag = "no";
            if (value != null) {
                // This is an unboxing cast, so the bound value must be a boxed int or the cast
                // throws InvalidCastException.
                int country = (int)value;
                if (country == 2) {
                    countryFlag = "se";
                } else if (country == 3) {
                    countryFlag = "us";
                } else if (country == 4) {
                    countryFlag = "dk";
                }
            }
            return countryFlag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null and unrecognised strings such as "no" fall back to 1. An unmapped code like 7
            // therefore round-trips as "no" and then 1.
            int selected = 1;
            if (value != null) {
                string selectedCountry = (string)value;
                if (selectedCountry.Equals("se")) {
                    selected = 2;
                } else if (selectedCountry.Equals("us")) {
                    selected = 3;
                } else if (selectedCountry.Equals("dk")) {
                    selected = 4;
                }
            }
            return selected;
        }
    }
}
