using System;
using System.Linq;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A plain record in which only SyncDate gets a value automatically.
    /// </summary>
    public class SyncLog
    {

        /// <summary>
        /// Constructor to set default value SyncDate = DateTime.UtcNow
        /// </summary>
        public SyncLog()
        {
            // The DateTimeKind is Utc, so display code has to convert it to local time.
            SyncDate = DateTime.UtcNow;
        }

        /// <summary>Constructor for sync log to set projectId and userId</summary>
        /// <param name="projectId"> - Project Id</param>
        /// <param name="userId"> - User Id</param>
        public SyncLog(string projectId, string userId)
            :this()
        {
            // The chained constructor has already set SyncDate, while Id, FromApp and UserName
            // stay null.
            ProjectId = projectId;
            UserId = userId;
        }

        /// <summary>
        /// Gets or sets the id of the sync log
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the id of the project
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the date of the sync
        /// </summary>
        public DateTime SyncDate { get; set; }

        /// <summary>
        /// Gets or sets the application the sync came from
        /// </summary>
        public string FromApp { get; set; }

        /// <summary>
        /// gets or sets the userId 
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the User's name.
        /// </summary>
        public string UserName { get; set; }
    }
}
