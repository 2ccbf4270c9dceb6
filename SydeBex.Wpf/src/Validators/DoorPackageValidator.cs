/*
 * Decides whether a door package may be saved alongside the other packages of a project: its name
 * must be non-empty and unused, and its content must not repeat another package's content over a
 * given set of template fields. IsNonExistingName and IsNonExistingPackage both scan the project's
 * packages and skip entries with a null Id. They also ignore the entry whose Id equals the checked
 * package's Id, so a package is never reported as clashing with itself. Content comparison runs
 * from HasSameDetails, field by field, down to MatchingDoorFields and MatchingString, which treat
 * null and empty text as the same value.
 */
using SydeBex.Wpf.Models;
using System.Collections.Generic;

namespace SydeBex.Wpf.Validators
{
    public static class DoorPackageValidator
    {
        /// <summary>
        /// Returns false as soon as another package has exactly the same Name. string.Equals is
        /// ordinal and case-sensitive, so "Door A" and "door a" count as different names. An empty
        /// collection returns true.
        /// </summary>
        public static bool IsNonExistingName(DoorPackage package, ICollection<DoorPackage> packagesInProject)
        {
            // Check for duplicate package name
            foreach (var existingPackage in packagesInProject)
            {
                // Entries with a null Id are never compared, so they can't cause a clash.
                if (existingPackage.Id == null)
                {
                    continue;
                }

                if (!existingPackage.Id.Equals(package.Id) && existingPackage.Name.Equals(package.Name))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsValidPackageName(DoorPackage package)
        {
            // Only null or empty names are rejected; a name made of spaces passes.
            return !string.IsNullOrEmpty(package.Name);
        }

        /// <summary>
        /// Returns false when any other package with an Id matches on every recognized field in
        /// packageFields, as decided by HasSameDetails.
        /// </summary>
        public static bool IsNonExistingPackage(DoorPackage package, ICollection<DoorPackage> packagesInProject, IEnumerable<DoorTemplateStructure> packageFields)
        {
            // A null package returns true at once and never reaches the comparison.
            if (package == null)
            {
                return true;
            }

            // Check for duplicate package based on content
            foreach (var existingPackage in packagesInProject)
            {
                if (existingPackage.Id == null)
                {
                    continue;
                }

                if (!existingPackage.Id.Equals(package.Id) && HasSameDetails(package, existingPackage, packageFields))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only field names listed in the switch are compared; any other name is skipped by
        /// continue and has no effect. The method stops with false at the first differing field,
        /// otherwise it returns the result of the last compared field. If packageFields is empty or
        /// none of its names is recognized, the result is false, so the two packages are not
        /// treated as duplicates. Example: with fields D3 and Panel, equal D3 values but different
        /// Panel values give false.
        /// </summary>
        public static bool HasSameDetails(DoorPackage package1, DoorPackage package2, IEnumerable<DoorTemplateStructure> packageFields)
        {
            bool hasSameContent = false;
            foreach (var field in packageFields)
            {
                // Names ending in .Content hold DoorField objects and are compared by their
                // Content; the other names are plain string properties.
                switch (field.FieldName)
                {
                    case "D2.Content":
                        hasSameContent = MatchingDoorFields(package1.D2, package2.D2);
                        break;

                    case "D3":
                        hasSameContent = MatchingString(package1.D3, package2.D3);
                        break;

                    case "D4":
                        hasSameContent = MatchingString(package1.D4, package2.D4);
                        break;

                    case "D5.Content":
                        hasSameContent = MatchingDoorFields(package1.D5, package2.D5);
                        break;

                    case "D6.Content":
                        hasSameContent = MatchingDoorFields(package1.D6, package2.D6);
                        break;

                    case "D7.Content":
                        hasSameContent = MatchingDoorFields(package1.D7, package2.D7);
                        break;

                    case "D8.Content":
                        hasSameContent = MatchingDoorFields(package1.D8, package2.D8);
                        break;

                    case "D9.Content":
                        hasSameContent = MatchingDoorFields(package1.D9, package2.D9);
                        break;

                    case "D11":
                        hasSameContent = MatchingString(package1.D11, package2.D11);
                        break;

                    case "D20":
                        hasSameContent = MatchingString(package1.D20, package2.D20);
                        break;

                    case "D21":
                        hasSameContent = MatchingString(package1.D21, package2.D21);
                        break;

                    case "D22":
                        hasSameContent = MatchingString(package1.D22, package2.D22);
                        break;

                    case "D23":
                        hasSameContent = MatchingString(package1.D23, package2.D23);
                        break;

                    case "D24":
                        hasSameContent = MatchingString(package1.D24, package2.D24);
                        break;

                    case "D25":
                        hasSameContent = MatchingString(package1.D25, package2.D25);
                        break;

                    case "D26":
                        hasSameContent = MatchingString(package1.D26, package2.D26);
                        break;

                    case "D27":
                        hasSameContent = MatchingString(package1.D27, package2.D27);
                        break;

                    case "D28":
                        hasSameContent = MatchingString(package1.D28, package2.D28);
                        break;

                    case "Fly":
                        hasSameContent = MatchingString(package1.Fly, package2.Fly);
                        break;

                    case "Panel":
                        hasSameContent = MatchingString(package1.Panel, package2.Panel);
                        break;

                    default:
                        continue;

                }

                if (!hasSameContent)
                {
                    return false;
                }
            }

            return hasSameContent;
        }

        
        public static bool MatchingString(string content1, string content2)
        {
            // Null and empty count as the same value: (null, "") gives true, while ("", "x") gives
            // false.
            if (string.IsNullOrEmpty(content1))
            {
                return string.IsNullOrEmpty(content2);
            }

            // Otherwise equality is ordinal and case-sensitive, and a null content2 gives false
            // here.
            return content1.Equals(content2);
        }

        public static bool MatchingDoorFields(DoorField field1, DoorField field2)
        {
            // A null field1 only matches a null field2.
            if (field1 == null)
            {
                return field2 == null;
            }

            if (field2 == null)
            {
                // A null field2 matches a field1 whose Content is null or empty.
                return string.IsNullOrEmpty(field1.Content);
            }

            // Both fields exist, so their Content strings go through the same null-equals-empty
            // rule.
            return MatchingString(field1.Content, field2.Content);
        }

        
    }
}
