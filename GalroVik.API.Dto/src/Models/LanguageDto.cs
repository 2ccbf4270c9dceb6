/*
 * Language entry with a code string, a display name and a numeric id.
 */
namespace GalroVik.API.Dto.Models
{
    public class LanguageDto
    {
        public string LanguageCode { get; set; }

        public string Name { get; set; }

        public int LanguageId { get; set; }
    }
}
