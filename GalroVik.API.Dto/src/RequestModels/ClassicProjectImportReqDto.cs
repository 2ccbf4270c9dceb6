/*
 * Request pairing a project to import with the credentials for its source.
 */
using GalroVik.API.Dto.Project;

namespace GalroVik.API.Dto.RequestModels
{
    public class ClassicProjectImportReqDto
    {
        public ProjectDto ClassicProject { get; set; }
        public CredentialsDto Credentials { get; set; }
    }
}
