using System.Collections.Generic;

namespace SydeBex.Wpf.Models.Templates
{
    /// <summary>
    /// A hardware package saved as a template.
    /// </summary>
    public class HardwarePackageTemplate : Template
    {
        public List<HardwarePackageDetails> HardwarePackageDetails { get; set; } = new List<HardwarePackageDetails>();
    }
}
