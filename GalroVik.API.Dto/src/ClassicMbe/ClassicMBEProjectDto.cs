/*
 * Carries one project record for Newtonsoft.Json, where most properties bind under their own names
 * as keys while ProjectId and User_Id take the underscored keys from their attributes.
 */
using System;
using Newtonsoft.Json;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMBEProjectDto
    {
        [JsonProperty("Project_Id")]
        public Int32  ProjectId    { get; set; }
        public String ProjectNo    { get; set; }
        public String Name         { get; set; }
        public String Revision     { get; set; }
        /// <summary>
        /// RevLock and User_Id are nullable, so a JSON null leaves them null, whereas a null for
        /// DateCreated or DoorCount makes Newtonsoft.Json throw.
        /// </summary>
        public Int32? RevLock      { get; set; }
        public String Architect    { get; set; }
        public String Beslag       { get; set; }
        public String Door         { get; set; }
        [JsonProperty("User_Id")]
        public Int32? User_Id      { get; set; }
        public DateTime DateCreated{ get; set; }
        public Int32   DoorCount   { get; set; }
    }
}
