namespace GalroVik.API.Dto.Company
{
    /// <summary>
    /// One user of a company in a billing overview.
    /// </summary>
    public class CompanyUserDetailsDto
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
