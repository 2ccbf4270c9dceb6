/*
 * Tests HardwarePackageUtil: building a package from a door's hardware fields, writing a package
 * back onto a door, and updating one detail from an edited cell. It also covers comparing two
 * packages and checking whether a door already holds a package's values. Package builds details
 * named by the hardware property, such as "H1", each holding a Hardware with content, quantity and
 * surface.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class HardwarePackageTests
    {
        /// <summary>
        /// H1 is listed with its content, quantity and surface, H2 with content only, and HC is a
        /// plain text field.
        /// </summary>
        static readonly List<DoorTemplateStructure> Fields = new[] { "H1.Content", "H1.Qty", "H1.Surf", "H2.Content", "HC" }
            .Select(n => new DoorTemplateStructure { FieldName = n }).ToList();

        // HardwarePackageUtil is internal, and Mono cannot check friend access to this assembly, so it is called by reflection.
        static object Call(string method, params object[] args) =>
            typeof(Door).Assembly.GetType("SydeBex.Wpf.Utils.HardwarePackageUtil").GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);

        static HardwarePackage Package(params (string field, string content, int? qty, string surf)[] details) =>
            new HardwarePackage { HardwarePackageDetails = details.Select(d => new HardwarePackageDetails { FieldName = d.field, Hardware = new Hardware { Content = d.content, Qty = d.qty, Surf = d.surf } }).ToList() };

        // A package made from a door, applied to another door, and the doors that hold its values.
        [Fact]
        public void PackageFromDoor_AppliesToAnotherDoor()
        {
            // The details list starts null, so the util has to create it.
            var door = new Door { H1 = new Hardware { Content = "Lock", Qty = 2, Surf = "Zn" }, H2 = new Hardware(), HC = "C1" };
            var package = new HardwarePackage { HardwarePackageDetails = null };
            Call("UpdateHardwarePackageFromDoor", door, package, Fields);
            // The expected package has H1 with all three values and HC as content. The empty H2
            // adds no detail.
            Assert.True((bool)Call("SimilarPackages", package, Package(("H1", "Lock", 2, "Zn"), ("HC", "C1", null, null))));

            // The paths are cut to their first segment and repeats are dropped, giving one name
            // per property.
            var names = (List<string>)Call("GetListOfHardwareProperties", Fields);
            Assert.Equal(new[] { "H1", "H2", "HC" }, names);
            Assert.True((bool)Call("DoorHasPackageValues", door, package, names));

            var other = new Door { H1 = new Hardware { Content = "Old", Qty = 1 }, H2 = new Hardware { Content = "Hinge" }, HC = "C9" };
            Assert.False((bool)Call("DoorHasPackageValues", other, package, names));
            Call("UpdateDoorFromHardwarePackage", other, package, Fields);
            // H2's "Hinge" is cleared to null because the package holds no H2 detail, and H1 and
            // HC take the package values.
            Assert.Equal(("Lock", 2, "Zn", null, "C1"), (other.H1.Content, other.H1.Qty, other.H1.Surf, other.H2.Content, other.HC));
            Assert.True((bool)Call("DoorHasPackageValues", other, package, names));
        }

        // A door with unset hardware takes the package, a plain hardware field as its Content, and unset hardware counts as empty.
        [Fact]
        public void DoorWithUnsetHardware_TakesAndMatchesPackage()
        {
            var package = Package(("H1", "Lock", 2, null));
            var door = new Door();
            // The list mixes the plain "H1" with a path. The door has no Hardware objects at
            // first: H1 is created to receive the package values, while H2, absent from the
            // package, stays null.
            Call("UpdateDoorFromHardwarePackage", door, package, new[] { "H1", "H1.Qty", "H2.Content" }.Select(n => new DoorTemplateStructure { FieldName = n }).ToList());
            Assert.Equal(("Lock", (int?)2), (door.H1.Content, door.H1.Qty));
            Assert.Null(door.H2);
            // The null H2 counts as empty, so it does not stop the match.
            Assert.True((bool)Call("DoorHasPackageValues", door, package, new List<string> { "H1", "H2" }));
        }

        // One edited door cell updates the package (DoorViewModel): quantity only with content, empty details dropped.
        [Theory]
        [InlineData("H1.Qty", false, "Lock", 2, "Zn", 2)]
        [InlineData("H1.Content", true, "", 2, "Zn", null)]
        [InlineData("H1.Surf", true, null, null, null, null)]
        public void EditedCell_UpdatesOneDetail(string field, bool inPackage, string content, int? qty, string surf, int? expectedQty)
        {
            var package = inPackage ? Package(("H2", "Hinge", null, null), ("H1", "Old", 5, "Cr")) : Package(("H2", "Hinge", null, null));
            var door = new Door { H1 = new Hardware { Content = content, Qty = qty, Surf = surf } };
            Assert.Same(package, Call("UpdateHardwarePackageFromDoor", door, package, field));
            var detail = package.HardwarePackageDetails.FirstOrDefault(d => d.FieldName == "H1");
            if (surf == null) Assert.Null(detail);
            else Assert.Equal((content, expectedQty, surf), (detail.Hardware.Content, detail.Hardware.Qty, detail.Hardware.Surf));
        }

        /// <summary>
        /// Packages are similar only when they have the same detail names with equal content
        /// (case-sensitive), quantity and surface. Null and "" count as equal for content and
        /// surface, and an extra detail makes them differ.
        /// </summary>
        [Theory]
        [InlineData("Lock", 2, "Zn", "H1", "Lock", 2, "Zn", true)]
        [InlineData(null, null, null, "H1", "", null, "", true)]
        [InlineData("Lock", 2, "Zn", "H1", "lock", 2, "Zn", false)]
        [InlineData("Lock", null, "Zn", "H1", "Lock", 2, "Zn", false)]
        [InlineData("Lock", 2, "Zn", "H1", "Lock", 3, "Zn", false)]
        [InlineData("Lock", 2, null, "H1", "Lock", 2, "Zn", false)]
        [InlineData("Lock", 2, "Zn", "H2", "Lock", 2, "Zn", false)]  // another field
        [InlineData("Lock", 2, "Zn", null, null, null, null, false)]  // one detail more
        public void SimilarPackages_NeedSameFieldsContentQtyAndSurf(string c1, int? q1, string s1, string field2, string c2, int? q2, string s2, bool expected)
        {
            var package2 = field2 == null ? Package(("H1", c1, q1, s1), ("H2", "x", null, null)) : Package((field2, c2, q2, s2));
            Assert.Equal(expected, (bool)Call("SimilarPackages", Package(("H1", c1, q1, s1)), package2));
        }

        [Theory]
        [InlineData("H1 HC", "Lock", 2, "C1", true)]
        [InlineData("H1 HC", "Lock", 3, "C1", false)]
        [InlineData("H1 HC", "Lock", 2, "C2", false)]
        [InlineData("H1 HC", "Lock", 2, null, true)]   // a door without the text value does not contradict
        [InlineData("HC", "Lock", 2, "C1", false)]     // door hardware that the package lacks
        [InlineData("H1", "Lock", 2, "C1", false)]     // door text that the package lacks
        [InlineData("HC", null, null, null, false)]    // nothing in common
        public void DoorHasPackageValues_WhenNoFieldContradicts(string inPackage, string content, int? qty, string hc, bool expected)
        {
            // The package holds H1 as "Lock" with quantity 2 and HC as "C1". RemoveAll keeps only
            // the names given in inPackage. The door's H2 is an empty Hardware.
            var package = Package(("H1", "Lock", 2, null), ("HC", "C1", null, null));
            package.HardwarePackageDetails.RemoveAll(d => !inPackage.Split(' ').Contains(d.FieldName));
            var door = new Door { H1 = new Hardware { Content = content, Qty = qty }, H2 = new Hardware(), HC = hc };
            Assert.Equal(expected, (bool)Call("DoorHasPackageValues", door, package, new List<string> { "H1", "H2", "HC" }));
        }
    }
}
