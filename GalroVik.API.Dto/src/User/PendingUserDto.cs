/*
 * User record with contact details, password, language, license and active flag, plus company
 * fields given both by id and by name, with an address. Compared with UserDto it adds Password,
 * Companyname, Address, PostNo, City and MobilePrefix, and lacks ImageUrl and
 * VisibleOnlyToCompany.
 */
namespace GalroVik.API.Dto.User
{
    public class PendingUserDto : BaseDto
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Mobile { get; set; }
        public int MitaNorId { get; set; }
        public string CodeCompanyId { get; set; }
        public string LanguageId { get; set; }
        public string License { get; set; }
        public bool IsActive { get; set; }
        public string CompanyId { get; set; }
        public string DepartmentId { get; set; }
        public string Companyname { get; set; }
        public string Address { get; set; }
        public string PostNo { get; set; }
        public string City { get; set; }
        public string MobilePrefix { get; set; }
    }
}
