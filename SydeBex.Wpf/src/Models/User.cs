using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a user. Company (the company name) and Password are filled on the client only.
    /// </summary>
    public class User
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public int MitaNorId { get; set; }
        public string LanguageId { get; set; }
        public string License { get; set; }
        public bool IsActive { get; set; }
        public string Company { get; set; }
        public string Password { get; set; }
    }
}
