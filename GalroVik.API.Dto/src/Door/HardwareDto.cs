/*
 * Holds an optional Qty plus Content and Surf strings; Qty stays null when unset rather than
 * becoming 0.
 */
namespace GalroVik.API.Dto.Door
{
    public class HardwareDto
    {
        public int? Qty { get; set; }
        public string Content { get; set; }
        public string Surf { get; set; }
    }
}
