/*
 * Carries one user account record with contact and company details for Newtonsoft.Json; the four
 * id properties bind to underscored keys such as User_Id through attributes, and every other
 * property uses its own name as the key.
 */
using System;
using Newtonsoft.Json;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMBEUserDto
    {
        [JsonProperty("User_Id")]
        public Int32   UserId              { get; set; }

        [JsonProperty("Language_Id")]
        public Int32   LanguageId          { get; set; }
        public String  Email               { get; set; }
        public String  Password            { get; set; }
        public String  Name                { get; set; }
        public String  CompanyName         { get; set; }
        /// <summary>
        /// No attribute renames CompanyAdress, so its spelling is the JSON key it reads and writes,
        /// and renaming the property changes that key.
        /// </summary>
        public String  CompanyAdress       { get; set; }
        public String  CompanyPostNo       { get; set; }
        public String  CompanyCity         { get; set; }
        public Boolean IsActivated         { get; set; }
        [JsonProperty("Licence_Id")]
        public Int32   LicenceId           { get; set; }
        /// <summary>
        /// Unlike LicenceId, this is nullable, so a null CodeCompany_Id deserializes to null
        /// instead of throwing.
        /// </summary>
        [JsonProperty("CodeCompany_Id")]
        public Int32?  CodeCompanyId       { get; set; }
        public String  PhoneNo             { get; set; }
        public String  MobileNo            { get; set; }
        public String  PhonePrefix         { get; set; }
        public String  MobilePrefix        { get; set; }
    }
}
