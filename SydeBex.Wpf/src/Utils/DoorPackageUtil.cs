/*
 * Copies a fixed set of door values among three holders (a Door, a DoorPackage and
 * DoorPackageDetail rows) and compares a door against a package. The Door-based methods switch on
 * dotted keys such as "D2.Content", the form used in doorPackageFields. The detail-based methods
 * switch on bare names such as "D2". For keys ending in .Content the value lives in a DoorField
 * sub-object and only its Content string moves; the other keys are plain string properties. A key
 * that no case lists is skipped silently, so a template field outside this set changes nothing and
 * counts as a match.
 */
using SydeBex.Wpf.Models;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Windows.Documents;

namespace SydeBex.Wpf.Utils
{
    public static class DoorPackageUtil
    {

        /// <summary>
        /// Twenty keys in the dotted form that the Door-based methods expect. In the methods below,
        /// parameters also named doorPackageFields hide this static list, so those methods walk the
        /// caller's template fields, not this list.
        /// </summary>
        public static List<string> doorPackageFields = new List<string>
        {
            "D2.Content",
            "D3",
            "D4",
            "D5.Content",
            "D6.Content",
            "D7.Content",
            "D8.Content",
            "D9.Content",
            "D11",
            "D20",
            "D21",
            "D22",
            "D23",
            "D24",
            "D25",
            "D26",
            "D27",
            "D28",
            "Fly",
            "Panel",
        };

        /// <summary>
        /// Writes the Content of the detail named fieldName into the matching package value. Keys
        /// here are bare names, so "D2" reaches package.D2.Content, while "D2.Content" matches no
        /// case and leaves the package unchanged.
        /// </summary>
        public static void FillPackageFromField(string fieldName, DoorPackage package, ICollection<DoorPackageDetail> packageDetails)
        {
            // The match is ordinal and case-sensitive, and with duplicate names the first in
            // collection order wins. Each scanned detail needs a non-null FieldName. When
            // fieldName hits a case below, such a detail must exist, because its Content is read
            // without a null check.
            DoorPackageDetail packageDetail = packageDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName));
            switch (fieldName)
            {
                // D2 and D5 to D9 write into the package's DoorField sub-objects, which must
                // already exist.
                case "D2":
                    package.D2.Content = packageDetail.Content;
                    break;
                // Plain string values are replaced outright, null included.
                case "D3":
                    package.D3 = packageDetail.Content;
                    break;
                case "D4":
                    package.D4 = packageDetail.Content;
                    break;
                case "D5":
                    package.D5.Content = packageDetail.Content;
                    break;
                case "D6":
                    package.D6.Content = packageDetail.Content;
                    break;
                case "D7":
                    package.D7.Content = packageDetail.Content;
                    break;
                case "D8":
                    package.D8.Content = packageDetail.Content;
                    break;
                case "D9":
                    package.D9.Content = packageDetail.Content;
                    break;
                case "D11":
                    package.D11 = packageDetail.Content;
                    break;
                case "D20":
                    package.D20 = packageDetail.Content;
                    break;
                case "D21":
                    package.D21 = packageDetail.Content;
                    break;
                case "D22":
                    package.D22 = packageDetail.Content;
                    break;
                case "D23":
                    package.D23 = packageDetail.Content;
                    break;
                case "D24":
                    package.D24 = packageDetail.Content;
                    break;
                case "D25":
                    package.D25 = packageDetail.Content;
                    break;
                case "D26":
                    package.D26 = packageDetail.Content;
                    break;
                case "D27":
                    package.D27 = packageDetail.Content;
                    break;
                case "D28":
                    package.D28 = packageDetail.Content;
                    break;
                case "Fly":
                    package.Fly = packageDetail.Content;
                    break;
                case "Panel":
                    package.Panel = packageDetail.Content;
                    break;
            }
        }

        /// <summary>
        /// Reverse of FillPackageFromField: copies one package value into the detail's Content,
        /// keyed by bare name. A null package leaves the detail untouched, and so does a name no
        /// case lists.
        /// </summary>
        public static void FillDetailFromPackage(string fieldName, DoorPackage package, DoorPackageDetail packageDetail)
        {
            if (package == null) return;
            switch (fieldName)
            {
                case "D2":
                    // D2, D5 and D6 are read without a null check, so those sub-objects must be
                    // set on the package.
                    packageDetail.Content = package.D2.Content;
                    break;
                case "D3":
                    packageDetail.Content = package.D3;
                    break;
                case "D4":
                    packageDetail.Content = package.D4;
                    break;
                case "D5":
                    packageDetail.Content = package.D5.Content;
                    break;
                case "D6":
                    packageDetail.Content = package.D6.Content;
                    break;
                case "D7":
                    // For D7 to D9 a missing sub-object gives a null Content instead of an
                    // exception.
                    packageDetail.Content = package.D7?.Content;
                    break;
                case "D8":
                    packageDetail.Content = package.D8?.Content;
                    break;
                case "D9":
                    packageDetail.Content = package.D9?.Content;
                    break;
                case "D11":
                    packageDetail.Content = package.D11;
                    break;
                case "D20":
                    packageDetail.Content = package.D20;
                    break;
                case "D21":
                    packageDetail.Content = package.D21;
                    break;
                case "D22":
                    packageDetail.Content = package.D22;
                    break;
                case "D23":
                    packageDetail.Content = package.D23;
                    break;
                case "D24":
                    packageDetail.Content = package.D24;
                    break;
                case "D25":
                    packageDetail.Content = package.D25;
                    break;
                case "D26":
                    packageDetail.Content = package.D26;
                    break;
                case "D27":
                    packageDetail.Content = package.D27;
                    break;
                case "D28":
                    packageDetail.Content = package.D28;
                    break;
                case "Fly":
                    packageDetail.Content = package.Fly;
                    break;
                case "Panel":
                    packageDetail.Content = package.Panel;
                    break;
            }
        }

        /// <summary>
        /// Copies one value from door into package by dotted key; for example, "D5.Content" copies
        /// door.D5.Content into package.D5.Content. For the .Content keys both the door's and the
        /// package's DoorField must be non-null.
        /// </summary>
        public static void FillDoorPackageFromDoor(Door door, DoorPackage package, string fieldName)
        {
            switch (fieldName)
            {
                case "D2.Content":
                    package.D2.Content = door.D2.Content;
                    break;
                case "D3":
                    package.D3 = door.D3;
                    break;
                case "D4":
                    package.D4 = door.D4;
                    break;
                case "D5.Content":
                    package.D5.Content = door.D5.Content;
                    break;
                case "D6.Content":
                    package.D6.Content = door.D6.Content;
                    break;
                case "D7.Content":
                    package.D7.Content = door.D7.Content;
                    break;
                case "D8.Content":
                    package.D8.Content = door.D8.Content;
                    break;
                case "D9.Content":
                    package.D9.Content = door.D9.Content;
                    break;
                case "D11":
                    package.D11 = door.D11;
                    break;
                case "D20":
                    package.D20 = door.D20;
                    break;
                case "D21":
                    package.D21 = door.D21;
                    break;
                case "D22":
                    package.D22 = door.D22;
                    break;
                case "D23":
                    package.D23 = door.D23;
                    break;
                case "D24":
                    package.D24 = door.D24;
                    break;
                case "D25":
                    package.D25 = door.D25;
                    break;
                case "D26":
                    package.D26 = door.D26;
                    break;
                case "D27":
                    package.D27 = door.D27;
                    break;
                case "D28":
                    package.D28 = door.D28;
                    break;
                case "Fly":
                    package.Fly = door.Fly;
                    break;
                case "Panel":
                    package.Panel = door.Panel;
                    break;
            }
        }

        /// <summary>
        /// Applies the single-key overload to each template field in order; an empty sequence
        /// leaves the package as it was.
        /// </summary>
        public static void FillDoorPackageFromDoor(Door door, DoorPackage package, IEnumerable<DoorTemplateStructure> doorPackageFields)
        {
            foreach(var field in doorPackageFields) {
                FillDoorPackageFromDoor(door, package, field.FieldName);
            }
        }

        /// <summary>
        /// Inverse of FillDoorPackageFromDoor: pushes each listed package value onto the door,
        /// overwriting even with null or empty values.
        /// </summary>
        public static void UpdateDoorWithThePackage(Door door, DoorPackage package, IEnumerable<DoorTemplateStructure> doorPackageFields)
        {
            foreach(var field in doorPackageFields)
            {
                // Keys are the dotted form, so a template field named "D2" rather than
                // "D2.Content" is skipped.
                switch(field.FieldName)
                {
                    case "D2.Content":
                        // The door's DoorField sub-objects must exist for every .Content key. On
                        // the package side D2, D5 and D6 must exist, while a null D7, D8 or D9
                        // clears the door's Content.
                        door.D2.Content = package.D2.Content;
                        break;
                    case "D3":
                        door.D3 = package.D3;
                        break;
                    case "D4":
                        door.D4 = package.D4;
                        break;
                    case "D5.Content":
                        door.D5.Content = package.D5.Content;
                        break;
                    case "D6.Content":
                        door.D6.Content = package.D6.Content;
                        break;
                    case "D7.Content":
                        door.D7.Content = package.D7?.Content;
                        break;
                    case "D8.Content":
                        door.D8.Content = package.D8?.Content;
                        break;
                    case "D9.Content":
                        door.D9.Content = package.D9?.Content;
                        break;
                    case "D11":
                        door.D11 = package.D11;
                        break;
                    case "D20":
                        door.D20 = package.D20;
                        break;
                    case "D21":
                        door.D21 = package.D21;
                        break;
                    case "D22":
                        door.D22 = package.D22;
                        break;
                    case "D23":
                        door.D23 = package.D23;
                        break;
                    case "D24":
                        door.D24 = package.D24;
                        break;
                    case "D25":
                        door.D25 = package.D25;
                        break;
                    case "D26":
                        door.D26 = package.D26;
                        break;
                    case "D27":
                        door.D27 = package.D27;
                        break;
                    case "D28":
                        door.D28 = package.D28;
                        break;
                    case "Fly":
                        door.Fly = package.Fly;
                        break;
                    case "Panel":
                        door.Panel = package.Panel;
                        break;
                }
            }
        }

        /// <summary>
        /// True when every listed field matches, using MatchingString for plain values and
        /// IsMachingDoorFields for DoorField values, and it stops at the first mismatch. An empty
        /// field list, or fields that no case lists, give true, because result starts true and only
        /// a case overwrites it.
        /// </summary>
        public static bool IsMatchingWithPackage(Door door, DoorPackage package, IEnumerable<DoorTemplateStructure> doorPackageFields)
        {
            bool result = true;
            foreach (var field in doorPackageFields)
            {
                switch (field.FieldName)
                {
                    case "D2.Content":
                        // Both DoorFields must be non-null to match, so a package with a null D2
                        // never matches, even when the door's D2 is null too.
                        result = IsMachingDoorFields(door.D2, package.D2);
                        break;
                    case "D3":
                        result = MatchingString(door.D3, package.D3);
                        break;
                    case "D4":
                        result = MatchingString(door.D4, package.D4);
                        break;
                    case "D5.Content":
                        result = IsMachingDoorFields(door.D5, package.D5);
                        break;
                    case "D6.Content":
                        result = IsMachingDoorFields(door.D6, package.D6);
                        break;
                    case "D7.Content":
                        result = IsMachingDoorFields(door.D7, package.D7);
                        break;
                    case "D8.Content":
                        result = IsMachingDoorFields(door.D8, package.D8);
                        break;
                    case "D9.Content":
                        result = IsMachingDoorFields(door.D9, package.D9);
                        break;
                    case "D11":
                        result = MatchingString(door.D11, package.D11);
                        break;
                    case "D20":
                        result = MatchingString(door.D20, package.D20);
                        break;
                    case "D21":
                        result = MatchingString(door.D21, package.D21);
                        break;
                    case "D22":
                        result = MatchingString(door.D22, package.D22);
                        break;
                    case "D23":
                        result = MatchingString(door.D23, package.D23);
                        break;
                    case "D24":
                        result = MatchingString(door.D24, package.D24);
                        break;
                    case "D25":
                        result = MatchingString(door.D25, package.D25);
                        break;
                    case "D26":
                        result = MatchingString(door.D26, package.D26);
                        break;
                    case "D27":
                        result = MatchingString(door.D27, package.D27);
                        break;
                    case "D28":
                        result = MatchingString(door.D28, package.D28);
                        break;
                    case "Fly":
                        result = MatchingString(door.Fly, package.Fly);
                        break;
                    case "Panel":
                        result = MatchingString(door.Panel, package.Panel);
                        break;
                }
                // Checked after every field, so result is true whenever the loop continues and a
                // later unlisted key cannot carry a false forward.
                if (!result) return false;
            }
            // Always true here, since any false has already been returned.
            return result;
        }

        /// <summary>
        /// Null and empty count as the same value; otherwise the strings are compared ordinally and
        /// case-sensitively. Examples: (null, "") gives true, ("", "A") gives false, ("A", "a")
        /// gives false, ("A", "A") gives true.
        /// </summary>
        public static bool MatchingString(string content1, string content2)
        {
            if (string.IsNullOrEmpty(content1))
            {
                return string.IsNullOrEmpty(content2);
            }
            return content1.Equals(content2);
        }

        /// <summary>
        /// Either field null gives false, both null included; when both exist, their Content
        /// strings are compared with MatchingString.
        /// </summary>
        public static bool IsMachingDoorFields(DoorField field1, DoorField field2)
        {
            return (field1 != null && field2 != null && MatchingString(field1.Content, field2.Content));
        }

        /// <summary>
        /// True as soon as any of the twenty values holds a non-empty string, with a null DoorField
        /// counted as empty. source itself must be non-null. The order of checks affects only how
        /// soon it returns, not the result.
        /// </summary>
        public static bool HasDetails(DoorPackage source) {
            if (!string.IsNullOrEmpty(source.D11)) return true;
            if (source.D2 != null && !string.IsNullOrEmpty(source.D2.Content)) return true;
            if (!string.IsNullOrEmpty(source.D20)) return true;
            if (!string.IsNullOrEmpty(source.D21)) return true;
            if (!string.IsNullOrEmpty(source.D22)) return true;
            if (!string.IsNullOrEmpty(source.D23)) return true;
            if (!string.IsNullOrEmpty(source.D24)) return true;
            if (!string.IsNullOrEmpty(source.D25)) return true;
            if (!string.IsNullOrEmpty(source.D26)) return true;
            if (!string.IsNullOrEmpty(source.D27)) return true;
            if (!string.IsNullOrEmpty(source.D28)) return true;
            if (!string.IsNullOrEmpty(source.D3)) return true;
            if (!string.IsNullOrEmpty(source.D4)) return true;
            if (source.D5 != null && !string.IsNullOrEmpty(source.D5.Content)) return true;
            if (source.D6 != null && !string.IsNullOrEmpty(source.D6.Content)) return true;
            if (source.D7 != null && !string.IsNullOrEmpty(source.D7.Content)) return true;
            if (source.D8 != null && !string.IsNullOrEmpty(source.D8.Content)) return true;
            if (source.D9 != null && !string.IsNullOrEmpty(source.D9.Content)) return true;
            if (!string.IsNullOrEmpty(source.Fly)) return true;
            if (!string.IsNullOrEmpty(source.Panel)) return true;
            return false;
        }

        /// <summary>
        /// True when any package gives a non-null lookup result for fieldName whose ToString() is
        /// non-empty. Packages are checked in order and the scan stops at the first hit; an empty
        /// collection gives false.
        /// </summary>
        public static bool HasValueInPackages(string fieldName, ICollection<DoorPackage> packages) {
            foreach(var package in packages)
            {
                var result = ObjectUtil.GetPropertyInfo(package, fieldName);

                if (result != null && !string.IsNullOrEmpty(result.ToString()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
