/*
 * Request body carrying only a Revit project id string.
 */
namespace GalroVik.API.Dto.RequestModels
{
    public class RevitProjectIdReqDto
    {
        public string RevitProjectId { get; set; }
    }
}
