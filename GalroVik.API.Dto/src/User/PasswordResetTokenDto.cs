/*
 * Stored reset token tied to an email, with an expiry time that stays DateTime.MinValue when
 * unset.
 */
using GalroVik.API.DTO;
using System;

namespace GalroVik.API.Dto.User
{
    public class PasswordResetTokenDto : BaseDto
    {
        public string Email { get; set; }
        public string UniqueToken { get; set; }
        public DateTime ExpireDateTime { get; set; }
    }
}
