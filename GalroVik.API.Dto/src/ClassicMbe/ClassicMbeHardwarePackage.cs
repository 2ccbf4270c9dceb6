/*
 * Holds one package record that combines flat ids and a creation date, the same grouped columns as
 * ClassicMbeDoorDto except B16, and a nested user and project. Its Package_Id, Project_Id and
 * User_Id properties carry their underscores in their own names, so they serialize under the same
 * keys that ClassicMBEUserDto and ClassicMBEProjectDto bind through attributes. Nothing here links
 * User_Id to User.UserId or Project_Id to Project.ProjectId, so a caller that fills one must fill
 * the other itself.
 */
using System;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMbeHardwarePackage
    {
        /// <summary>
        /// Package_Id and Project_Id are non-nullable, so a JSON null for either throws during
        /// deserialization, while User_Id below is Int32? and accepts null.
        /// </summary>
        public Int32           Package_Id            { get; set; }
        public Int32           Project_Id            { get; set; }
        public Int32?          User_Id               { get; set; }
        /// <summary>
        /// Nullable here, unlike ClassicMBEProjectDto.DateCreated, which is a plain DateTime; a
        /// null date is accepted for the package but not for the nested project.
        /// </summary>
        public DateTime?       DateCreated           { get; set; }
        /// <summary>
        /// From BESLAGKATALOG to B21ANTALL, the fields follow ClassicMbeDoorDto's order. Each
        /// string field may be followed by an Int32? field with ANTALL appended and a string with
        /// OFL appended, and those Int32? fields keep null distinct from 0.
        /// </summary>
        public String          BESLAGKATALOG         { get; set; }
        public String          LAASEKASSE            { get; set; }
        public Int32?          LAASEKASSEANTALL      { get; set; }
        public String          B2                    { get; set; }
        public Int32?          B2ANTALL              { get; set; }
        public String          SYLSKILT              { get; set; }
        public Int32?          SYLSKILTANTALL        { get; set; }
        public String          SYLSKILTOFL           { get; set; }
        public String          B3                    { get; set; }
        public Int32?          B3ANTALL              { get; set; }
        public String          B4                    { get; set; }
        public Int32?          B4ANTALL              { get; set; }
        public String          B4OFL                 { get; set; }
        public String          VRIDER                { get; set; }
        public Int32?          VRIDERANTALL          { get; set; }
        public String          VRIDEROFL             { get; set; }
        public String          B1                    { get; set; }
        public Int32?          B1ANTALL              { get; set; }
        public String          B1OFL                 { get; set; }
        public String          B22                   { get; set; }
        public Int32?          B22ANTALL             { get; set; }
        public String          B22OFL                { get; set; }
        public String          B19                   { get; set; }
        public Int32?          B19ANTALL             { get; set; }
        public String          B19OFL                { get; set; }
        public String          B9                    { get; set; }
        public Int32?          B9ANTALL              { get; set; }
        public String          SKAATE                { get; set; }
        public Int32?          SKAATEANTALL          { get; set; }
        public String          SKAATEOFL             { get; set; }
        public String          PUMPE                 { get; set; }
        public Int32?          PUMPEANTALL           { get; set; }
        public String          PUMPEOFL              { get; set; }
        public String          B15                   { get; set; }
        public Int32?          B15ANTALL             { get; set; }
        public String          B50                   { get; set; }
        public Int32?          B50ANTALL             { get; set; }
        public String          B18                   { get; set; }
        public Int32?          B18ANTALL             { get; set; }
        public String          B5                    { get; set; }
        public Int32?          B5ANTALL              { get; set; }
        public String          B6                    { get; set; }
        public Int32?          B6ANTALL              { get; set; }
        public String          B8                    { get; set; }
        public Int32?          B8ANTALL              { get; set; }
        public String          B30                   { get; set; }
        public Int32?          B30ANTALL             { get; set; }
        public String          B30OFL                { get; set; }
        public String          B31                   { get; set; }
        public Int32?          B31ANTALL             { get; set; }
        public String          B31OFL                { get; set; }
        public String          B7                    { get; set; }
        public Int32?          B7ANTALL              { get; set; }
        public String          DIVBESLAG             { get; set; }
        public Int32?          DIVBESLAGANTALL       { get; set; }
        public String          B20                   { get; set; }
        public Int32?          B20ANTALL             { get; set; }
        public String          B21                   { get; set; }
        public Int32?          B21ANTALL             { get; set; }
        /// <summary>
        /// SLUTTTILLEG through SONESIKKRING also appear on ClassicMbeDoorDto, but in a different
        /// order there: in this class DIVBESLAGMRK comes after B60ANTALL and B11 comes before
        /// SONESIKKRING. Mapping must therefore match by name.
        /// </summary>
        public String          SLUTTTILLEG           { get; set; }
        public Int32?          SLUTTTILLEGANTALL     { get; set; }
        public String          B60                   { get; set; }
        public Int32?          B60ANTALL             { get; set; }
        public String          DIVBESLAGMRK          { get; set; }
        public String          B11                   { get; set; }
        public String          SONESIKKRING          { get; set; }
        /// <summary>
        /// No constructor creates User or Project, so both stay null unless a caller sets them or
        /// the JSON contains those objects; when present, each serializes as a nested object with
        /// its own attribute-mapped keys.
        /// </summary>
        public ClassicMBEUserDto     User   { get; set; }
        public ClassicMBEProjectDto Project { get; set; }
    }
}
