using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A user of a project with the role held there (RoleId as text, e.g. "1"); Id and UserId are
    /// the same value.
    /// </summary>
    public class UserInProject
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string RoleId { get; set; }
        public bool Active { get; set; }
        public string UserId { get; set; }
    }
}
