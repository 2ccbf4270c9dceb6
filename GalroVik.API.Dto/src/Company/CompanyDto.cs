using System.Collections.Generic;

namespace GalroVik.API.Dto.Company
{
    /// <summary>
    /// A company with its address, its logo as a base64 string and its users.
    /// </summary>
    public class CompanyDto : BaseDto
    {
        public CompanyDto()
        {
            Users = new List<CompanyUserDto>();
            Departments = new List<string>();
        }

        public string Name { get; set; }
        public string Adress1 { get; set; }
        public string Adress2 { get; set; }
        public string PostNo { get; set; }
        public string City { get; set; }
        public string CompanyLogo { get; set; }
        public List<CompanyUserDto> Users { get; set; }
        public List<string> Departments { get; set; }
    }
}
