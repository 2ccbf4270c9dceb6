using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A user role with its name in each language.
    /// </summary>
    public class UserRole
    {
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public int RoleId { get; set; }
        public List<RoleText> RoleText { get; set; } = new List<RoleText>();
    }
}
