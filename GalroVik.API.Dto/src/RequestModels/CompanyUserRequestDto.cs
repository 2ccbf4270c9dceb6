/*
 * Request carrying a user record together with a numeric role.
 */
using GalroVik.API.Dto.User;

namespace GalroVik.API.Dto.RequestModels
{
    public class CompanyUserRequestDto
    {
        public UserDto User { get; set; }
        public int Role { get; set; }
    }
}
