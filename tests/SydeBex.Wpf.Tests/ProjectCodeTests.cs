/*
 * Tests ProjectCodeUtil: finding project codes that no door, door package or hardware package
 * uses, and merging project codes with system codes into one list. Code builds a project code
 * whose Id is the field name joined with the code name.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class ProjectCodeTests
    {
        static ProjectCodeDetail Code(string field, string name) => new ProjectCodeDetail { Id = field + name, FieldName = field, Name = name };

        // The codes that no door, door package or hardware package holds are the unused ones.
        [Fact]
        public void UnusedCodes_AreThoseNoDoorOrPackageHolds()
        {
            // Expected trace: A is held by the door's Building and X by the door package's D2
            // content, so the door's Y does not matter. Zn is held by the hardware surface and
            // Lock2 by the hardware content. That leaves B, and Lock, because the hardware content
            // is Lock2.
            var codes = new[] { Code("Building", "A"), Code("Building", "B"), Code("D2.Content", "X"), Code("H1.Surf", "Zn"), Code("H1.Content", "Lock"), Code("H1", "Lock2") };
            var holders = new object[] { new Door { Building = "A", D2 = new DoorField { Content = "Y" } }, new DoorPackage { D2 = new DoorField { Content = "X" } } };
            // The collection initializer adds to the list the package already holds, so
            // HardwarePackage must create HardwarePackageDetails itself.
            var hardware = new HardwarePackage { HardwarePackageDetails = { new HardwarePackageDetails { FieldName = "H1", Hardware = new Hardware { Content = "Lock2", Surf = "Zn" } } } };

            var unused = ProjectCodeUtil.GetUnusedProjectCodes(codes, holders, new[] { hardware });

            Assert.Equal(new[] { "B", "Lock" }, unused.Select(c => c.Name));
        }

        // A system code the project has taken is hidden in the list and no longer missing.
        [Fact]
        public void SystemCodeTakenByProject_IsHiddenAndNotMissing()
        {
            var projectCodes = new[] { Code("H1.Content", "Lock") };
            var systemCodes = new[] { new SystemCodeDetail { Id = "s1", FieldName = "H1.Content", Name = "Lock" }, new SystemCodeDetail { Id = "s2", FieldName = "H1.Content", Name = "Latch" } };

            var list = ProjectCodeUtil.BuildCodeDetails(projectCodes, systemCodes);

            // The taken system code stays in the list after the project's own code but is marked
            // invisible. The untaken Latch stays visible, and only Latch (s2) counts as missing.
            Assert.Equal(new[] { ("Lock", true, false), ("Lock", false, true), ("Latch", false, false) }, list.Select(c => (c.Name, c.IsProjectCode, c.Invisible)));
            Assert.Equal(new[] { "s2" }, ProjectCodeUtil.GetMissingSystemCodes(projectCodes, systemCodes).Select(s => s.Id));
        }
    }
}
