/*
 * Mirrors DoorPackageDto's field properties one for one, with the same names and types but without
 * ProjectId and Name.
 */
namespace GalroVik.API.Dto.Door
{
    /// <summary>
    /// The field values of a door package, kept as a shared template instead of in a project.
    /// </summary>
    public class DoorPackageTemplateDto : TemplateDto
    {
        public string Fly { get; set; }
        public string Panel { get; set; }
        /// <summary>
        /// D2 and D5 to D9 are DoorFieldDto objects, as in DoorPackageDto; the other codes are
        /// plain strings.
        /// </summary>
        public DoorFieldDto D2 { get; set; }
        public string D3 { get; set; }
        public string D4 { get; set; }
        public DoorFieldDto D5 { get; set; }
        public DoorFieldDto D6 { get; set; }
        public DoorFieldDto D7 { get; set; }
        public DoorFieldDto D8 { get; set; }
        public DoorFieldDto D9 { get; set; }
        /// <summary>
        /// The codes skip D10 and D12 to D19, as DoorPackageDto does.
        /// </summary>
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
