/*
 * Adds the values of a door package to the shared Template fields; all of them are auto-properties
 * with no behaviour.
 */
namespace SydeBex.Wpf.Models.Templates
{
    /// <summary>
    /// A door package saved as a template.
    /// </summary>
    public class DoorPackageTemplate : Template
    {
        public string Fly { get; set; }
        public string Panel { get; set; }
        /// <summary>
        /// D2 and D5 to D9 are DoorField objects while the other D values are plain strings, so any
        /// code that handles this template must treat those six as objects that default to null and
        /// not as text.
        /// </summary>
        public DoorField D2 { get; set; }
        public string D3 { get; set; }
        public string D4 { get; set; }
        public DoorField D5 { get; set; }
        public DoorField D6 { get; set; }
        public DoorField D7 { get; set; }
        public DoorField D8 { get; set; }
        public DoorField D9 { get; set; }
        public string D11 { get; set; }
        public string D20 { get; set; }
        public string D21 { get; set; }
        public string D22 { get; set; }
        public string D23 { get; set; }
        public string D24 { get; set; }
        public string D25 { get; set; }
        public string D26 { get; set; }
        public string D27 { get; set; }
        public string D28 { get; set; }
    }
}
