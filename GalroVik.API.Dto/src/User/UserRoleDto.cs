/*
 * Role with a numeric id and its text in each language; the constructor starts the text list
 * empty.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.User
{
    public class UserRoleDto : BaseDto
    {
        public int RoleId { get; set; }
        public List<RoleTextDto> RoleText { get; set; }

        public UserRoleDto()
        {
            RoleText = new List<RoleTextDto>();
        }
    }
}
