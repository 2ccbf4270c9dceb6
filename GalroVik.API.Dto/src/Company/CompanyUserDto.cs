namespace GalroVik.API.Dto.Company
{
    /// <summary>
    /// A user's membership in a company. Role is stored as an integer code.
    /// </summary>
    public class CompanyUserDto
    {
        /// <summary>
        /// Id of User
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Role of the user
        /// </summary>
        public int Role { get; set; }
        /// <summary>
        /// Name of User
        /// </summary>
        public string Name { get; set; }
    }
}
