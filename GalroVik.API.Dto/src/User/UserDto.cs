/*
 * Stored user account with contact details, language, license, image URL, active flag, and
 * company, department and code company ids.
 */
namespace GalroVik.API.Dto.User
{
    public class UserDto : BaseDto
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public int MitaNorId { get; set; }
        /// <summary>
        /// LanguageId is a string here, while ProjectDto and LanguageDto use an int.
        /// </summary>
        public string LanguageId { get; set; }
        public string License { get; set; }
        public string ImageUrl { get; set; }
        public bool IsActive { get; set; }
        public string CompanyId { get; set; }
        public string DepartmentId { get; set; }
        public string CodeCompanyId { get; set; }
        public bool VisibleOnlyToCompany { get; set; }
    }
}
