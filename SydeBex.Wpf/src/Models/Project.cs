/*
 * Holds one project as plain auto-properties with no behaviour; nothing here raises change
 * notifications, so a view bound to a Project does not see later edits to these properties.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a project.
    /// </summary>
    public class Project
    {
        public string Id { get; set; }
        /// <summary>
        /// The dates are nullable, so a project that is new or only partly filled can leave them
        /// unset instead of holding a default date.
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string ProjectNo { get; set; }
        public string Description { get; set; }
        public bool RevLock { get; set; }
        public string Revision { get; set; }
        public string Architect { get; set; }
        public string Hardware { get; set; }
        public string Door { get; set; }
        public string UserId { get; set; }
        public int LanguageId { get; set; }
        /// <summary>
        /// Both list properties start as empty lists, so a new Project can be iterated without a
        /// null check unless a caller assigns null.
        /// </summary>
        public List<UserInProject> UsersInProject { get; set; } = new List<UserInProject>();
        public List<DoorTemplateStructure> ProjectDoorStructure { get; set; } = new List<DoorTemplateStructure>();
        public string RevitId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public string LastSyncUser { get; set; }
        public string IfcId { get; set; }
        public DateTime? IfcLastSyncDate { get; set; }
        public string IfcLastSyncUser { get; set; }
        public string ProgressId { get; set; }
        public string IfcUniqueId { get; set; }
    }
}
