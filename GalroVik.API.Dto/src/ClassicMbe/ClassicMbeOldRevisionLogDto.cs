/*
 * Holds one revision log row whose camel-case property names Newtonsoft.Json uses unchanged as
 * keys, with old and new values carried as paired strings.
 */
using System;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMbeOldRevisionLogDto
    {
        public Int32   revision_Id          { get; set; }
        public String  doorNo               { get; set; }
        public Int32   antallDoors          { get; set; }
        /// <summary>
        /// revisionChangeType is a plain int with no enum attached, so this class does not restrict
        /// its values.
        /// </summary>
        public Int32   revisionChangeType   { get; set; }
        public String  projectStructure_Id  { get; set; }
        public String  oldValue             { get; set; }
        public String  newValue             { get; set; }
        /// <summary>
        /// oldAntall and newAntall are strings even though antallDoors is an int, so they are never
        /// parsed as numbers here.
        /// </summary>
        public String  oldAntall            { get; set; }
        public String  newAntall            { get; set; }
        public String  oldOverflate         { get; set; }
        public String  newOverflate         { get; set; }
        public Int32   user_Id              { get; set; }
        /// <summary>
        /// revisionDate is a string, not a DateTime, so deserialization does no date parsing and
        /// keeps whatever format the source sends.
        /// </summary>
        public String  revisionDate         { get; set; }
        public String  name                 { get; set; }
        public String  description          { get; set; }
        public String  revision1            { get; set; }
        public String  project              { get; set; }
        public String  projectStructure     { get; set; }
    }
}
