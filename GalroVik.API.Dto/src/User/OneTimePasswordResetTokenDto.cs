/*
 * Pairs a new password with the unique token it is submitted with.
 */
namespace GalroVik.API.Dto.User
{
    public class OneTimePasswordResetTokenDto
    {
        public string Password { get; set; }
        public string UniqueToken { get; set; }
    }
}
