/*
 * Provides reflection helpers that resolve dotted property paths such as "A.B.C" one public
 * property at a time, to read or write nested values. It also compares dot-separated numeric
 * version strings and compares objects loosely by their trimmed ToString text.
 */
using System;
using System.Linq;
using SydeBex.Wpf.Models;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace SydeBex.Wpf.Utils
{
    internal static class ObjectUtil
    {
        /// <summary>
        /// Returns the value at the path, not a PropertyInfo, exactly as GetValue does. The result
        /// is null when a step reaches null or names a property that does not exist.
        /// </summary>
        public static object GetPropertyInfo(object objectWithField, string field)
        {
            string[] parts = field.Split('.');
            object value = objectWithField;
            foreach (string part in parts)
            {
                if (value == null) return null;
                // A missing property makes ?. give null, which ends the walk at the next part or
                // becomes the result.
                value = value.GetType().GetProperty(part)?.GetValue(value, null);
            }
            return value;
        }
        public static object GetValue(object objectWithField, string field)
        {
            string[] parts = field.Split('.');
            object value = objectWithField;
            foreach (string part in parts)
            {
                if (value == null) return null;
                value = value.GetType().GetProperty(part)?.GetValue(value, null);
            }
            return value;
        }
        /// <summary>
        /// Walks all parts but the last to reach the owning object, then sets the last property.
        /// With no null checks, a null step or a missing property throws.
        /// </summary>
        public static void SetValue(object target, string propertyName, object value)
        {
            var split = propertyName.Split('.');
            var len = split.Length;
            if (len > 1)
            {
                for (int i = 0; i < len - 1; i++)
                {
                    target = target.GetType().GetProperty(split[i]).GetValue(target, null);
                }
            }
            target.GetType().GetProperty(split[len - 1]).SetValue(target, value, null);
        }
        /// <summary>
        /// Compares the parts one by one as numbers, e.g. "1.2.10" is higher than "1.2.9", and a
        /// missing part counts as 0; returns false only when the new version is higher.
        /// </summary>
        public static bool CompareVersion(string newVersion, string oldVersion)
        {
            var newParts = newVersion.Split('.');
            var oldParts = oldVersion.Split('.');
            for (int i = 0; i < Math.Max(newParts.Length, oldParts.Length); i++)
            {
                // int.Parse throws on a part that is not a number, such as the "0-beta" in
                // "1.0-beta".
                var n = i < newParts.Length ? int.Parse(newParts[i]) : 0;
                var o = i < oldParts.Length ? int.Parse(oldParts[i]) : 0;
                if (n > o)
                {
                    return false;
                }
                if (n < o)
                {
                    return true;
                }
            }

            // Reached only when every part is equal, for example "2.0" against "2.0.0", where the
            // missing third part counts as 0.
            return true;
        }
        /// <summary>
        /// Compares trimmed ToString text, so 5 equals " 5 ". A null counts as an empty string, so
        /// null equals "" or "   ", while two nulls return true early.
        /// </summary>
        public static bool SimpleEquals(object object1, object object2)
        {
            if (object1 is null && object2 is null)
            {
                return true;
            }

            string str1 = String.Empty;
            string str2 = String.Empty;
            if (object1 is not null)
            {
                str1 = object1.ToString().Trim();
            }
            if (object2 is not null)
            {
                str2 = object2.ToString().Trim();
            }
            return str1.Equals(str2);
        }
    }
}
