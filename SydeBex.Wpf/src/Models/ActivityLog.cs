using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Time a user spent in a project from this application.
    /// </summary>
    public class ActivityLog
    {
        public string ProjectId { get; set; }
        public string AppId { get; set; }
        public DateTime EnteredTime { get; set; }
        public DateTime ExitTime { get; set; }
    }
}
