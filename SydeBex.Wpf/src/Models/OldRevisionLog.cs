/*
 * Plain data for one revision entry from the classic application, read and written with
 * Newtonsoft.Json under camel-case names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A revision entry from the classic application. It serializes under the column names of
    /// OldRevisionLogReportContentGenerator (those of ClassicMbeOldRevisionLogDto).
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class OldRevisionLog
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ProjectId { get; set; }
        public string SilverlightProjectId { get; set; }
        public int RevisionId { get; set; }
        public string DoorNo { get; set; }
        /// <summary>
        /// The naming strategy turns AntallDoors into "antallDoors" and RevisionChangeType into
        /// "revisionChangeType".
        /// </summary>
        public int AntallDoors { get; set; }
        public int RevisionChangeType { get; set; }
        /// <summary>
        /// Names given in JsonProperty are kept as written, since the naming strategy leaves
        /// specified names alone by default, giving "projectStructure_Id" and "user_Id".
        /// </summary>
        [JsonProperty("projectStructure_Id")]
        public string ProjectStructureId { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string OldAntall { get; set; }
        public string NewAntall { get; set; }
        public string OldOverflate { get; set; }
        public string NewOverflate { get; set; }
        [JsonProperty("user_Id")]
        public int UserId { get; set; }
        /// <summary>
        /// RevisionDate is a string, so the date text passes through without being parsed.
        /// </summary>
        public string RevisionDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Revision1 { get; set; }
        public string Project { get; set; }
        public string ProjectStructure { get; set; }
    }
}
