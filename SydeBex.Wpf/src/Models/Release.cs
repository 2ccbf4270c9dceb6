using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Release notes of one version.
    /// </summary>
    public class Release
    {
        public string Version { get; set; }
        public DateTime VersionDate { get; set; }
        public List<Item> ReleaseItems { get; set; } = new List<Item>();
    }
}
