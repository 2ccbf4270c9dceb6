/*
 * Stored record holding a user id string, plus BaseDto's id and timestamps.
 */
namespace GalroVik.API.Dto
{
    public class IfcMbeUserInProjectDto : BaseDto
    {
        public string UserId { get; set; }
    }
}
