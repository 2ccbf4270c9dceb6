/*
 * Links a user to a project with a role and an active flag, and uses the inherited Id as the user
 * id.
 */
namespace GalroVik.API.Dto.Project
{
    public class UserInProjectDto : BaseDto
    {
        public string ProjectId { get; set; }
        public int RoleId { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// Reads and writes the inherited Id, so setting either one changes both. In JSON output
        /// both keys carry the same value; on input, whichever key is read later wins.
        /// </summary>
        public string UserId
        {
            get { return this.Id; }
            set { this.Id = value; }
        }
    }
}
