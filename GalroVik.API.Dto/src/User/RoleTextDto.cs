/*
 * Role name text in one language, keyed by a numeric language id.
 */
namespace GalroVik.API.Dto.User
{
    public class RoleTextDto
    {
        public int LanguageId { get; set; }
        public string Text { get; set; }
    }
}
