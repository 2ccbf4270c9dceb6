/*
 * Stored system code with a name and a language id held as a string.
 */
namespace GalroVik.API.Dto
{
    public class SystemCodeDto : BaseDto
    {
        public string Name { get; set; }
        public string LanguageId { get; set; }
    }
}
