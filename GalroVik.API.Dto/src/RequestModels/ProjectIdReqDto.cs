/*
 * Request body carrying only a project id string.
 */
namespace GalroVik.API.Dto.RequestModels
{
    public class ProjectIdReqDto
    {
        public string ProjectId { get; set; }
    }
}
