using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.Validators
{
    /// <summary>
    /// The checks HardwarePackageViewModel makes before a package is sent, as DoorPackageValidator
    /// does for door packages. Another package is any other instance, unless both carry the same Id.
    /// </summary>
    public static class HardwarePackageValidator
    {
        public static bool IsValidPackageName(HardwarePackage package)
        {
            return !string.IsNullOrWhiteSpace(package.Name);
        }

        /// <summary>
        /// True when no other package has the same name (case-sensitive).
        /// </summary>
        public static bool IsNonExistingName(HardwarePackage package, IEnumerable<HardwarePackage> packagesInProject)
        {
            return !Others(package, packagesInProject).Any(p => p.Name == package.Name);
        }

        /// <summary>
        /// True when no other package holds the same hardware. A package without details never
        /// counts as a copy.
        /// </summary>
        public static bool IsNonExistingPackage(HardwarePackage package, IEnumerable<HardwarePackage> packagesInProject)
        {
            return package.HardwarePackageDetails.Count == 0
                || !Others(package, packagesInProject).Any(p => HardwarePackageUtil.SimilarPackages(package, p));
        }

        private static IEnumerable<HardwarePackage> Others(HardwarePackage package, IEnumerable<HardwarePackage> packagesInProject)
        {
            return packagesInProject.Where(p => !ReferenceEquals(p, package) && (package.Id == null || p.Id != package.Id));
        }
    }
}
