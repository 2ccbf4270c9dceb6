/*
 * Exercises DoorPackageUtil and DoorPackageValidator: copying values between doors, door packages
 * and package details, matching a door against a package, and rejecting duplicate packages and
 * names. The helpers build template field lists and doors in which every package field holds a
 * known value. They also read nested properties by path, so assertions can compare any field by
 * the same name the utilities use. Each test builds its own objects, so no state carries over
 * between tests.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.Validators;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class DoorPackageTests
    {
        /// <summary>
        /// Only FieldName is set, and the utilities under test use it as the list of fields to copy
        /// or compare. A name that is not a property, such as "Unknown" below, can be passed to see
        /// that it does not change the result.
        /// </summary>
        static List<DoorTemplateStructure> Fields(params string[] names) =>
            names.Select(n => new DoorTemplateStructure { FieldName = n }).ToList();

        // Reads a field path such as "D2.Content" (ObjectUtil is internal, and Mono cannot check friend access to this assembly).
        static object Get(object target, string field)
        {
            // The null-conditional only covers a null value partway along the path: a door with a
            // null D2 yields null for "D2.Content". Every part must still name an existing public
            // property, or GetValue is called on nothing.
            foreach (var part in field.Split('.')) target = target?.GetType().GetProperty(part).GetValue(target);
            return target;
        }

        /// <summary>
        /// The DoorField instances give two-part paths an object to write into. With a null prefix
        /// the door keeps these empty fields and no value is set.
        /// </summary>
        static Door NewDoor(string prefix)
        {
            var door = new Door { D2 = new DoorField(), D5 = new DoorField(), D6 = new DoorField(), D7 = new DoorField(), D8 = new DoorField(), D9 = new DoorField() };
            // The filter looks only at the prefix, so it passes either every package field or none
            // of them.
            foreach (var field in DoorPackageUtil.doorPackageFields.Where(f => prefix != null))
            {
                var parts = field.Split('.');
                // A path has one part or two. For two parts, the first names a DoorField read from
                // the door and the last is set on it; a one-part path is set on the door itself.
                // Each field receives a string such as "v" + "D2.Content", so every listed field
                // must be a string property for SetValue to succeed.
                var target = parts.Length > 1 ? Get(door, parts[0]) : door;
                target.GetType().GetProperty(parts.Last()).SetValue(target, prefix + field);
            }
            return door;
        }

        /// <summary>
        /// Supplies one theory case per package field path.
        /// </summary>
        public static IEnumerable<object[]> PackageFields => DoorPackageUtil.doorPackageFields.Select(f => new object[] { f });

        // A package made from a door, as DoorPackageViewModel makes it, applied to another door, which then matches it.
        [Fact]
        public void PackageFromDoor_AppliesToAnotherDoor()
        {
            // Every package field is listed, so all of them take part in filling, matching and
            // updating.
            var fields = Fields(DoorPackageUtil.doorPackageFields.ToArray());
            var package = new DoorPackage { ProjectID = "p", Name = "P1" };
            DoorPackageUtil.FillDoorPackageFromDoor(NewDoor("v"), package, fields);
            Assert.True(DoorPackageUtil.HasDetails(package));

            // A door whose fields are all empty must not match the filled package before the
            // update is applied.
            var other = NewDoor(null);
            Assert.False(DoorPackageUtil.IsMatchingWithPackage(other, package, fields));
            DoorPackageUtil.UpdateDoorWithThePackage(other, package, fields);
            // Each value must survive both copies unchanged: from the first door into the package,
            // then from the package onto the other door. An example is "v" followed by the field's
            // own path.
            foreach (var field in DoorPackageUtil.doorPackageFields)
            {
                Assert.Equal("v" + field, Get(package, field));
                Assert.Equal("v" + field, Get(other, field));
            }
            Assert.True(DoorPackageUtil.IsMatchingWithPackage(other, package, fields));
        }

        // The package editor: details named without ".Content" fill a new package and are filled back from it.
        [Theory, MemberData(nameof(PackageFields))]
        public void PackageDetail_FillsEachFieldBothWays(string field)
        {
            // Package details are named by the first path segment, so "D2.Content" becomes "D2"
            // and a one-part name stays as it is.
            string name = field.Split('.')[0];
            var package = new DoorPackage();
            Assert.False(DoorPackageUtil.HasDetails(package));
            Assert.False(DoorPackageUtil.HasValueInPackages(field, new[] { package }));

            // One detail with content "x" must land on the package property that the full path
            // names.
            DoorPackageUtil.FillPackageFromField(name, package, new List<DoorPackageDetail> { new DoorPackageDetail { FieldName = name, Content = "x" } });
            Assert.Equal("x", Get(package, field));
            Assert.True(DoorPackageUtil.HasDetails(package));
            // The empty package placed first must not hide the value held by the second one.
            Assert.True(DoorPackageUtil.HasValueInPackages(field, new[] { new DoorPackage(), package }));

            var detail = new DoorPackageDetail { FieldName = name };
            // The reverse direction: the same short name must read the value back from the package
            // into a detail.
            DoorPackageUtil.FillDetailFromPackage(name, package, detail);
            Assert.Equal("x", detail.Content);
        }

        // A door matches a package, and two packages are the same, only when every listed field matches.
        [Theory]
        [InlineData("a", "a", "b", "b", true)]
        [InlineData(null, "", "", null, true)]
        [InlineData("a", "A", "b", "b", false)]
        [InlineData("a", "a", "b", "x", false)]
        [InlineData("a", "a", null, "x", false)]
        public void Matching_NeedsEveryListedField(string d3, string otherD3, string d5, string otherD5, bool expected)
        {
            // The package and "other" carry different Ids, so the validator treats them as two
            // saved packages. The second row expects null and "" to compare equal. The third row
            // expects case to matter, and the last two expect a single differing field to break
            // the match.
            var fields = Fields("D3", "D5.Content", "Unknown");
            var door = new Door { D3 = d3, D5 = new DoorField { Content = d5 } };
            var package = new DoorPackage { Id = "1", D3 = d3, D5 = new DoorField { Content = d5 } };
            var other = new DoorPackage { Id = "2", D3 = otherD3, D5 = new DoorField { Content = otherD5 } };
            Assert.Equal(expected, DoorPackageUtil.IsMatchingWithPackage(door, other, fields));
            Assert.Equal(expected, DoorPackageValidator.HasSameDetails(package, other, fields));
            // The same fields in another order must give the same answer.
            Assert.Equal(expected, DoorPackageValidator.HasSameDetails(package, other, Fields("Unknown", "D3", "D5.Content")));
            // Finding a saved package with the same details means the package already exists, so
            // this result is the inverse of the match.
            Assert.Equal(!expected, DoorPackageValidator.IsNonExistingPackage(package, new List<DoorPackage> { other }, fields));
        }

        /// <summary>
        /// A duplicate is reported only in one case. There must be a package, an existing package
        /// with a non-null Id other than its own, and at least one listed field on which the two
        /// agree.
        /// </summary>
        [Theory]
        [InlineData("1", "2", true, false)]   // the same content in another saved package
        [InlineData("1", "1", false, true)]   // the package itself, while editing
        [InlineData("1", null, true, true)]   // an unsaved package is not compared
        [InlineData(null, "2", true, true)]   // no package
        [InlineData("1", "2", false, true)]   // no field listed
        public void DuplicatePackage_OnlyAgainstOtherSavedPackages(string id, string existingId, bool withFields, bool expected)
        {
            var fields = withFields ? Fields("D3") : Fields();
            var package = id == null ? null : new DoorPackage { Id = id, D3 = "a" };
            var existing = new List<DoorPackage> { new DoorPackage { Id = existingId, D3 = "a" } };
            Assert.Equal(expected, DoorPackageValidator.IsNonExistingPackage(package, existing, fields));
        }

        /// <summary>
        /// A name is rejected when empty. Uniqueness is tested case-sensitively ("old" differs from
        /// "Old"), and only against saved packages that have another Id.
        /// </summary>
        [Theory]
        [InlineData("Old", "2", true, false)]  // another saved package has the name
        [InlineData("Old", "1", true, true)]   // the package itself
        [InlineData("Old", null, true, true)]  // unsaved packages are skipped
        [InlineData("old", "2", true, true)]
        [InlineData("", "2", false, true)]
        public void PackageName_ValidAndUnique(string name, string existingId, bool valid, bool unique)
        {
            var package = new DoorPackage { Id = "1", Name = name };
            var existing = new List<DoorPackage> { new DoorPackage { Id = existingId, Name = "Old" } };
            Assert.Equal(valid, DoorPackageValidator.IsValidPackageName(package));
            Assert.Equal(unique, DoorPackageValidator.IsNonExistingName(package, existing));
        }
    }
}
