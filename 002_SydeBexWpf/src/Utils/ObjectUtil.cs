using System;
using System.Linq;
using SydeBex.Wpf.Models;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Reflection helpers that walk dotted property paths such as "A.B.C".
    /// </summary>
    internal static class ObjectUtil
    {
        /// <summary>
        /// Returns null if any step is null or a property name is not found.
        /// </summary>
        public static object GetPropertyInfo(object objectWithField, string field)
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
        /// Unlike the getters, a missing property or null intermediate object throws.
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
        /// Joins all parts into one number, e.g. "1.2.10" becomes 1210; returns false only when the
        /// new version is higher.
        /// </summary>
        public static bool CompareVersion(string newVersion, string oldVersion)
        {
            var n = int.Parse(String.Join(string.Empty, newVersion.Split('.')));
            var o = int.Parse(String.Join(string.Empty, oldVersion.Split('.')));
            if (n > o)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Compares trimmed text, so null equals "" and "  a" equals "a" while null is never
        /// compared by type.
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
