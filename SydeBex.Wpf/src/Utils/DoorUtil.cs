/*
 * Reads a Door value as a string by reflection, from a path of one or two dot-separated property
 * names. The first name selects a Door property; when its type is RoomType, Hardware or DoorField,
 * the second name is read from that sub-object, otherwise the property itself is read.
 * GetFieldFromDoorWithCondition retries a failed string read as int?, so numeric values come back
 * as text, while GetFieldFromDoor does not. Unknown names and Revit-typed properties yield an
 * empty string.
 */
using System;
using System.Reflection;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.Utils
{
    public class DoorUtil
    {
        /// <summary>
        /// Reads a public property by name through reflection. A failed cast to OutType, or a name
        /// the type lacks such as an empty one, is turned into default. For example, reading an int
        /// property as string yields null, which lets callers retry with int?. Other exceptions
        /// reach the caller.
        /// </summary>
        public static OutType GetPropertyFromObject<OutType, InType>(InType obj, string subProperty)
        {
            try
            {
                // The property is looked up on the static type InType, not the object's runtime
                // type, so a property declared only on a subclass is not found.
                return (OutType)typeof(InType).GetProperty(subProperty)?.GetValue(obj);
            }
            catch (System.InvalidCastException)
            {
                return default(OutType);
            }
        }

        /// <summary>
        /// Two-step read: the property of obj as MidType, then subProperty of that as OutType. A
        /// null middle object gives default(OutType) without a second lookup. Example: ("D5",
        /// "Content") reads door.D5 as DoorField, then its Content as string.
        /// </summary>
        public static OutType GetSubPropertyFromObject<OutType, MidType, InType>(InType obj, string property, string subProperty)
        {
            MidType midObj = GetPropertyFromObject<MidType, InType>(obj, property);
            return midObj != null ? GetPropertyFromObject<OutType, MidType>(midObj, subProperty) : default(OutType);
        }

        public static string GetFieldFromDoorWithCondition(Door door, string propertyPath)
        {
            string propName = string.Empty;
            string subPropName = string.Empty;
            // Only the first two segments are used, so "A.B.C" reads A, then B, and ignores C.
            // With a single name subPropName stays empty, so a RoomType, Hardware or DoorField
            // property read without a sub-name returns null.
            var props = propertyPath.Split('.');
            if (props.Length > 1)
            {
                propName = props[0];
                subPropName = props[1];
            }
            else
            {
                propName = propertyPath;
            }
            PropertyInfo propInfo = typeof(Door).GetProperty(propName);
            if (propInfo != null)
            {
                var propType = propInfo.PropertyType.Name;
                // Types are compared by simple name, so a same-named type from another namespace
                // would also match.
                if (propType == typeof(RoomType).Name)
                {
                    return GetSubPropertyFromObject<string, RoomType, Door>(door, propName, subPropName);
                }
                if (propType == typeof(Hardware).Name)
                {
                    string result = GetSubPropertyFromObject<string, Hardware, Door>(door, propName, subPropName);
                    if (result == null)
                    {
                        // A non-string sub-property fails the string cast and comes back null, so
                        // it is re-read as int?; for example, a value of 3 returns "3". A real
                        // null still gives null.
                        int? resultNullableInt = GetSubPropertyFromObject<int?, Hardware, Door>(door, propName, subPropName);

                        return resultNullableInt?.ToString(); ;
                    }
                    else return result;
                }
                if (propType == typeof(DoorField).Name)
                {
                    return GetSubPropertyFromObject<string, DoorField, Door>(door, propName, subPropName);
                }
                // Revit-typed properties fall through to the empty-string return.
                if (propType == typeof(Revit).Name)
                {
                }
                else
                {
                    string result = GetPropertyFromObject<string, Door>(door, propName);
                    if (result == null)
                    {
                        int? resultNullableInt = GetPropertyFromObject<int?, Door>(door, propName);
                        return resultNullableInt?.ToString(); ;
                    }
                    else return result;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same path rules as GetFieldFromDoorWithCondition but without the int? retry, so a
        /// numeric property or sub-property returns null rather than its text.
        /// </summary>
        public static string GetFieldFromDoor(Door door, string propertyPath)
        {
            string propName = string.Empty;
            string subPropName = string.Empty;
            var props = propertyPath.Split('.');
            if (props.Length > 1)
            {
                propName = props[0];
                subPropName = props[1];
            }
            else
            {
                propName = propertyPath;
            }
            PropertyInfo propInfo = typeof(Door).GetProperty(propName);
            if (propInfo != null)
            {
                var propType = propInfo.PropertyType.Name;
                if (propType == typeof(RoomType).Name)
                {
                    return GetSubPropertyFromObject<string, RoomType, Door>(door, propName, subPropName);
                }
                if (propType == typeof(Hardware).Name)
                {
                    return GetSubPropertyFromObject<string, Hardware, Door>(door, propName, subPropName);
                }
                if (propType == typeof(DoorField).Name)
                {
                    return GetSubPropertyFromObject<string, DoorField, Door>(door, propName, subPropName);
                }
                if (propType == typeof(Revit).Name)
                {
                }
                else return GetPropertyFromObject<string, Door>(door, propName);
            }
            return string.Empty;
        }
    }
}
