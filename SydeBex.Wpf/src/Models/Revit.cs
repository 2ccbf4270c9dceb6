/*
 * Holds a door's values as plain strings with no behaviour; values that look numeric, such as
 * WallThickness, are kept as text too, so a caller must parse them before doing any arithmetic.
 */
namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Revit values of a door.
    /// </summary>
    public class Revit
    {
        public string RevitId { get; set; }
        public string SoundProof { get; set; }
        public string Format { get; set; }
        public string WallThickness { get; set; }
        public string Fireres { get; set; }
        public string R1 { get; set; }
        public string R2 { get; set; }
        public string R3 { get; set; }
        public string R4 { get; set; }
        public string R5 { get; set; }
        public string R6 { get; set; }
        public string R7 { get; set; }
    }
}
