/*
 * Pairs an int Language with a Header string; MasterDoorTemplateStructureDto keeps a list of these
 * for each field.
 */
namespace GalroVik.API.Dto.Door
{
    public class LanguageHeaderDto
    {
        public int Language { get; set; }
        public string Header { get; set; }
    }
}
