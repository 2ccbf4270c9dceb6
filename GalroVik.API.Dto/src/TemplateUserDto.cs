/*
 * A user's membership in a template, with a flag marking the owner.
 */
namespace GalroVik.API.Dto
{
    public class TemplateUserDto
    {
        public string UserId { get; set; }
        public bool Owner { get; set; }
    }
}
