namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A user of a company.
    /// </summary>
    public class CompanyUser
    {
        public string UserId { get; set; }
        public string Name { get; set; }
    }
}
