/*
 * Minimal user details: id, name and email.
 */
namespace GalroVik.API.Dto.User
{
    public class BasicUserDetailsDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
