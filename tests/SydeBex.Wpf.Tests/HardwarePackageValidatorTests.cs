using System.Collections.Generic;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Validators;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class HardwarePackageValidatorTests
    {
        static HardwarePackage Package(string id, string name, string content) => new HardwarePackage
        {
            Id = id,
            Name = name,
            HardwarePackageDetails = content == null ? new List<HardwarePackageDetails>() : new List<HardwarePackageDetails> { new HardwarePackageDetails { FieldName = "H1", Hardware = new Hardware { Content = content, Qty = 1 } } }
        };

        // D3: a new or renamed package needs a free name and hardware no other package holds.
        [Fact]
        public void Package_NeedsFreeNameAndOwnHardware()
        {
            var saved = Package("1", "P1", "Lock");
            var project = new List<HardwarePackage> { saved, Package("2", "Empty", null) };

            Assert.True(HardwarePackageValidator.IsNonExistingName(saved, project) && HardwarePackageValidator.IsNonExistingPackage(saved, project));
            Assert.False(HardwarePackageValidator.IsNonExistingName(Package(null, "P1", "Latch"), project));
            Assert.False(HardwarePackageValidator.IsNonExistingPackage(Package(null, "P2", "Lock"), project));
            Assert.True(HardwarePackageValidator.IsNonExistingPackage(Package(null, "P3", null), project));
            Assert.False(HardwarePackageValidator.IsValidPackageName(Package(null, " ", null)));
        }
    }
}
