/*
 * Request carrying a username and a password as two plain fields.
 */
using GalroVik.API.Dto.Project;

namespace GalroVik.API.Dto.RequestModels
{
    public class ClassicProjectListReqDto
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
