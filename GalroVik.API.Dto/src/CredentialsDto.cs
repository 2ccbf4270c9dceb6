/*
 * Username and password pair, carried inside ClassicProjectImportReqDto.
 */
namespace GalroVik.API.Dto
{
    public class CredentialsDto
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
