/*
 * Copies hardware values between a Door and a HardwarePackage by reflection, using field names
 * such as "DoorHinge" or "DoorHinge.Qty", where the part before the dot names a Door property and
 * the part after it names a Hardware property. Package details are looked up by that first part,
 * so each Door property maps to one detail. The door-to-package methods add or refresh details,
 * and the package-to-door method writes values back or clears them when the package has no detail.
 * The comparison methods treat null and empty strings as equal, so callers can check whether a
 * door already matches a package.
 */
using SydeBex.Wpf.Models;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SydeBex.Wpf.Utils
{
    internal static class HardwarePackageUtil
    {
        /// <summary>
        /// Refreshes the detail for a single field from the door. Any suffix after the dot is
        /// ignored, so the whole Hardware (Content, Qty and Surf) is copied. Returns the same
        /// package instance it was given.
        /// </summary>
        public static HardwarePackage UpdateHardwarePackageFromDoor(Door door, HardwarePackage package, string fieldName)
        {
            var fieldNameParts = fieldName.Split('.');
            var detail = package.HardwarePackageDetails.FirstOrDefault(d => d.FieldName.Equals(fieldNameParts[0]));
            if (detail == null)
            {
                detail = new HardwarePackageDetails()
                {
                    FieldName = fieldNameParts[0],
                    Hardware = new Hardware()
                };

                package.HardwarePackageDetails.Add(detail);
            }

            // Reads the door property named by the detail. A name with no matching property makes
            // GetProperty return null and this call throw. Values that are not Hardware are cast
            // to string.
            var value = typeof(Door).GetProperty(detail.FieldName).GetValue(door);
            if (value is Hardware)
            {
                var hardware = (Hardware) value;
                detail.Hardware.Content = hardware.Content;
                // Qty is kept only alongside content. For example, Content "" with Qty 4 stores
                // Qty null, so the detail is removed below if Surf is also empty.
                if (string.IsNullOrEmpty(hardware.Content))
                {
                    detail.Hardware.Qty = null;
                }
                else
                {
                    detail.Hardware.Qty = hardware.Qty;
                }

                detail.Hardware.Surf = hardware.Surf;
            }
            else
            {
                detail.Hardware.Content = (string) value;
            }

            //remove empty details.
            if (string.IsNullOrEmpty(detail.Hardware.Content) && string.IsNullOrEmpty(detail.Hardware.Surf) &&
                detail.Hardware.Qty == null)
                package.HardwarePackageDetails.Remove(detail);

            return package;
        }

        /// <summary>
        /// For each template field, copies one Hardware property into the package: the suffix, or
        /// Content when there is none. Creates the detail when needed. Unlike the single-field
        /// overload it never removes details, and a null or empty door value leaves any existing
        /// detail unchanged.
        /// </summary>
        public static void UpdateHardwarePackageFromDoor(Door door, HardwarePackage package,
            List<DoorTemplateStructure> packageFields)
        {
            if (package.HardwarePackageDetails == null)
            {
                package.HardwarePackageDetails = new List<HardwarePackageDetails>();
            }

            foreach (var structure in packageFields)
            {
                var fieldNameParts = structure.FieldName.Split('.');
                // "DoorHinge.Qty" selects Qty, and "DoorHinge" selects Content.
                string property = fieldNameParts.Length > 1 ? fieldNameParts[1] : "Content";
                var value = door.GetType().GetProperty(fieldNameParts[0]).GetValue(door);
                if (value != null)
                {
                    object valueObject = null;
                    if (typeof(Hardware) == value.GetType())
                    {
                        valueObject = value.GetType().GetProperty(property).GetValue(value);
                    }
                    else
                    {
                        // A plain string Door property is used as the value itself, whatever the
                        // suffix says.
                        valueObject = value;
                    }

                    // The ToString test lets a Qty of 0 through, because "0" is not empty.
                    if (valueObject != null && !string.IsNullOrEmpty(valueObject.ToString()))
                    {
                        var detail =
                            package.HardwarePackageDetails.FirstOrDefault(
                                d => d.FieldName.Equals(fieldNameParts[0]));
                        if (detail == null)
                        {
                            detail = new HardwarePackageDetails()
                            {
                                FieldName = fieldNameParts[0]
                            };

                            package.HardwarePackageDetails.Add(detail);
                        }

                        // Writes the value into the Hardware property of that name, so an
                        // unsuffixed string Door property ends up in Content.
                        typeof(Hardware).GetProperty(property).SetValue(detail.Hardware, valueObject);
                    }
                }
            }
        }

        /// <summary>
        /// The reverse direction: for each template field, pushes the matching package detail onto
        /// the door, or clears the door value when the package has no detail for that field.
        /// Expects package.HardwarePackageDetails to be non-null.
        /// </summary>
        public static void UpdateDoorFromHardwarePackage(Door door, HardwarePackage package,
            List<DoorTemplateStructure> packageFields)
        {
            foreach (var structure in packageFields)
            {
                var fieldNameParts = structure.FieldName.Split('.');
                var detail =
                    package.HardwarePackageDetails.FirstOrDefault(d => d.FieldName.Equals(fieldNameParts[0]));
                if (detail != null)
                {
                    // A suffix copies only that Hardware property. A Hardware-typed field without
                    // a suffix copies only Content, so Qty and Surf need their own template
                    // entries to come back.
                    if (fieldNameParts.Length > 1)
                    {
                        SetValue(door, detail, fieldNameParts[1]);
                    }
                    else if (door.GetType().GetProperty(fieldNameParts[0]).PropertyType == typeof(Hardware))
                    {
                        SetValue(door, detail, "Content");
                    }
                    else
                    {
                        door.GetType().GetProperty(fieldNameParts[0]).SetValue(door, detail.Hardware.Content);
                    }
                }
                else if (fieldNameParts.Length > 1)
                {
                    // Without a detail, a suffixed field clears only that Hardware property and
                    // leaves a null Hardware as it is. An unsuffixed field sets the whole door
                    // property to null.
                    var value = door.GetType().GetProperty(fieldNameParts[0]).GetValue(door);
                    if (value != null)
                        value.GetType().GetProperty(fieldNameParts[1]).SetValue(value, null);
                }
                else
                {
                    door.GetType().GetProperty(fieldNameParts[0]).SetValue(door, null);
                }
            }
        }

        /// <summary>
        /// Copies one Hardware property from the detail onto the door's Hardware, creating that
        /// Hardware first when the door holds null. The door property must be Hardware-typed,
        /// because the as-casts below need a Hardware instance.
        /// </summary>
        private static void SetValue(Door door, HardwarePackageDetails detail, string property)
        {
            var packageValue = detail.Hardware.GetType().GetProperty(property).GetValue(detail.Hardware);

            var doorValue = door.GetType().GetProperty(detail.FieldName).GetValue(door);
            if (doorValue == null)
            {
                doorValue = new Hardware();
                door.GetType().GetProperty(detail.FieldName).SetValue(door, doorValue);
            }

            //this is to prevent bad props set with default vallues.
            if (string.IsNullOrEmpty((doorValue as Hardware).Content))
            {
                (doorValue as Hardware).Content = string.Empty;
            }

            doorValue.GetType().GetProperty(property).SetValue(doorValue, packageValue);
        }

        /// <summary>
        /// Packages match when they hold the same number of details and each detail of the first
        /// has a detail with the same name in the second whose hardware is similar. Detail order
        /// does not matter.
        /// </summary>
        public static bool SimilarPackages(HardwarePackage package1, HardwarePackage package2)
        {
            if (package1.HardwarePackageDetails.Count == package2.HardwarePackageDetails.Count)
            {
                foreach (var detail in package1.HardwarePackageDetails)
                {
                    var detail2 =
                        package2.HardwarePackageDetails.FirstOrDefault(d => d.FieldName.Equals(detail.FieldName));
                    if (detail2 == null)
                        return false;

                    if (!SimilarHardware(detail.Hardware, detail2.Hardware))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Content and Surf treat null and "" as equal, and Qty matches null only to null. For
        /// example, Content null vs "" with Qty 2 vs 2 is similar. String comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public static bool SimilarHardware(Hardware hardware1, Hardware hardware2)
        {
            return SimilarContentValue(hardware1, hardware2) && SimilarQtyValue(hardware1, hardware2) &&
                   SimilarSurfValue(hardware1, hardware2);
        }

        private static bool SimilarContentValue(Hardware hardware1, Hardware hardware2)
        {
            if (string.IsNullOrEmpty(hardware1.Content))
            {
                if (string.IsNullOrEmpty(hardware2.Content))
                    return true;

                return false;
            }

            return hardware1.Content.Equals(hardware2.Content);
        }

        private static bool SimilarQtyValue(Hardware hardware1, Hardware hardware2)
        {
            if (hardware1.Qty == null)
            {
                if (hardware2.Qty == null)
                    return true;

                return false;
            }

            return hardware1.Qty == hardware2.Qty;
        }

        private static bool SimilarSurfValue(Hardware hardware1, Hardware hardware2)
        {
            if (string.IsNullOrEmpty(hardware1.Surf))
            {
                if (string.IsNullOrEmpty(hardware2.Surf))
                    return true;

                return false;
            }

            return hardware1.Surf.Equals(hardware2.Surf);
        }

        /// <summary>
        /// Returns true only if every listed field agrees between door and package and at least one
        /// field has a value on both sides. A door with every field empty, checked against an empty
        /// package, returns false. Fields that are neither Hardware nor string are skipped.
        /// </summary>
        public static bool DoorHasPackageValues(Door door, HardwarePackage package, List<string> packageFields)
        {
            bool hasValues = false;
            foreach (var packageField in packageFields)
            {
                var packageProperty = door.GetType().GetProperty(packageField);
                if (packageProperty.PropertyType == typeof(Hardware))
                {
                    // A null door Hardware is compared as an empty one.
                    Hardware hardware = (Hardware) packageProperty.GetValue(door) ?? new Hardware();

                    var packageDetail =
                        package.HardwarePackageDetails.FirstOrDefault(p => p.FieldName.Equals(packageField));
                    if (packageDetail == null)
                    {
                        // A field missing from the package is accepted only when the door's
                        // hardware is fully empty.
                        if (string.IsNullOrEmpty(hardware.Content) &&
                            string.IsNullOrEmpty(hardware.Surf) &&
                            (hardware.Qty == null))
                            continue;

                        return false;
                    }
                    else
                    {
                        var detailHardware = packageDetail.Hardware;

                        if (!SimilarHardware(hardware, detailHardware))
                            return false;

                        hasValues = true; //door and package have at least one similarity.
                    }
                }
                else if (packageProperty.PropertyType == typeof(string))
                {
                    var doorValue = packageProperty.GetValue(door);
                    var packageDetail =
                        package.HardwarePackageDetails.FirstOrDefault(p => p.FieldName.Equals(packageField));
                    // For string fields, a null door value passes whether or not a detail exists.
                    // An empty string with no detail returns false, because only null is skipped.
                    if (packageDetail == null)
                    {
                        if (doorValue == null)
                            continue;

                        return false;
                    }
                    else
                    {
                        if (doorValue != null)
                        {
                            // Compares against the detail's Content with Equals, so a null Content
                            // in the detail throws here.
                            if (!packageDetail.Hardware.Content.Equals((string) doorValue))
                                return false;

                            hasValues = true; //door and package have at least one similarity.
                        }
                    }
                }
            }

            return hasValues;
        }

        /// <summary>
        /// Reduces template field names to distinct Door property names, such as "DoorHinge",
        /// "DoorHinge.Qty" and "DoorHinge.Surf" giving one "DoorHinge". The result is the list
        /// DoorHasPackageValues expects.
        /// </summary>
        public static List<string> GetListOfHardwareProperties(List<DoorTemplateStructure> packageFields)
        {
            //the list can be in the format of:
            //DoorHinge
            //DoorHinge.Content
            //DoorHinge.Qty
            //Normally, the format uses the property itself: DoorHinge; unless required then: DoorHinge.Content

            List<string> fieldNames = new List<string>();
            foreach (var structure in packageFields)
            {
                var fieldIdentifier = structure.FieldName.Split('.')[0];
                fieldNames.Add(fieldIdentifier);
            }

            // Distinct keeps the first occurrence of each name in its original order.
            return fieldNames.Distinct().ToList();
        }
    }
}
