/*
 * Holds one flat door row whose property names Newtonsoft.Json uses unchanged as JSON keys, since
 * no attribute renames them. After the identifying fields come plain string columns, then grouped
 * columns where a string field is often followed by an Int32? field of the same name with ANTALL
 * appended, and sometimes by a string with OFL appended. Much of that grouped block repeats
 * ClassicMbeHardwarePackage field for field. The row ends with Revit-prefixed strings and a byte
 * array.
 */
using System;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMbeDoorDto
    {
        /// <summary>
        /// Production_Id and Project_Id are the only non-nullable numbers here: a JSON null for
        /// either makes Newtonsoft.Json throw, while an absent key leaves 0.
        /// </summary>
        public Int32   Production_Id                  { get; set; }
        /// <summary>
        /// Serialized under the key Project_Id, the same key ClassicMBEProjectDto maps onto its
        /// ProjectId through an attribute, so both use one JSON name for that value.
        /// </summary>
        public Int32   Project_Id                     { get; set; }
        public String  ProjectNo                      { get; set; }
        public String  DoorNo                         { get; set; }
        public String  DoorType                       { get; set; }
        /// <summary>
        /// AntallDoors is Int32?, so a missing value stays null and is not turned into 0.
        /// </summary>
        public Int32?  AntallDoors                    { get; set; }
        public String  Brlydkl                        { get; set; }
        public String  Brannklasse                    { get; set; }
        public String  Format                         { get; set; }
        public String  DOOORKOORD                     { get; set; }
        public String  FARGEDOOR                      { get; set; }
        /// <summary>
        /// KARMBR and KARMOFL share a prefix but have no bare KARM field, unlike the other groups
        /// that end in OFL.
        /// </summary>
        public String  KARMBR                         { get; set; }
        public String  KARMOFL                        { get; set; }
        public String  TERSKEL                        { get; set; }
        public String  Slagrettning                   { get; set; }
        public String  ID                             { get; set; }
        public String  Romtype                        { get; set; }
        public String  Etasje                         { get; set; }
        public String  Byggning                       { get; set; }
        public String  ROMNR                          { get; set; }
        public String  ROMFUNKSJON                    { get; set; }
        public String  FLY                            { get; set; }
        public String  KOMM                           { get; set; }
        public String  Revision                       { get; set; }
        /// <summary>
        /// SPFORMAT opens the grouped columns; in every group the ANTALL field is Int32?, so null
        /// and 0 stay distinct for each one.
        /// </summary>
        public String  SPFORMAT                       { get; set; }
        public Int32?  SPFORMATANTALL                 { get; set; }
        /// <summary>
        /// From BESLAGKATALOG through B21ANTALL, the fields match ClassicMbeHardwarePackage in
        /// name, type and order, with B16 the one exception, so any mapping between the two must
        /// skip it.
        /// </summary>
        public String  BESLAGKATALOG                  { get; set; }
        public String  LAASEKASSE                     { get; set; }
        public Int32?  LAASEKASSEANTALL               { get; set; }
        public String  B2                             { get; set; }
        public Int32?  B2ANTALL                       { get; set; }
        public String  SYLSKILT                       { get; set; }
        public Int32?  SYLSKILTANTALL                 { get; set; }
        public String  SYLSKILTOFL                    { get; set; }
        /// <summary>
        /// B16 has no ANTALL or OFL partner and has no counterpart in ClassicMbeHardwarePackage.
        /// </summary>
        public String  B16                            { get; set; }
        public String  B3                             { get; set; }
        public Int32?  B3ANTALL                       { get; set; }
        public String  B4                             { get; set; }
        public Int32?  B4ANTALL                       { get; set; }
        public String  B4OFL                          { get; set; }
        public String  VRIDER                         { get; set; }
        public Int32?  VRIDERANTALL                   { get; set; }
        public String  VRIDEROFL                      { get; set; }
        public String  B1                             { get; set; }
        public Int32?  B1ANTALL                       { get; set; }
        public String  B1OFL                          { get; set; }
        public String  B22                            { get; set; }
        public Int32?  B22ANTALL                      { get; set; }
        public String  B22OFL                         { get; set; }
        public String  B19                            { get; set; }
        public Int32?  B19ANTALL                      { get; set; }
        public String  B19OFL                         { get; set; }
        public String  B9                             { get; set; }
        public Int32?  B9ANTALL                       { get; set; }
        public String  SKAATE                         { get; set; }
        public Int32?  SKAATEANTALL                   { get; set; }
        public String  SKAATEOFL                      { get; set; }
        public String  PUMPE                          { get; set; }
        public Int32?  PUMPEANTALL                    { get; set; }
        public String  PUMPEOFL                       { get; set; }
        public String  B15                            { get; set; }
        public Int32?  B15ANTALL                      { get; set; }
        public String  B50                            { get; set; }
        public Int32?  B50ANTALL                      { get; set; }
        public String  B18                            { get; set; }
        public Int32?  B18ANTALL                      { get; set; }
        public String  B5                             { get; set; }
        public Int32?  B5ANTALL                       { get; set; }
        public String  B6                             { get; set; }
        public Int32?  B6ANTALL                       { get; set; }
        public String  B8                             { get; set; }
        public Int32?  B8ANTALL                       { get; set; }
        public String  B30                            { get; set; }
        public Int32?  B30ANTALL                      { get; set; }
        public String  B30OFL                         { get; set; }
        public String  B31                            { get; set; }
        public Int32?  B31ANTALL                      { get; set; }
        public String  B31OFL                         { get; set; }
        public String  B7                             { get; set; }
        public Int32?  B7ANTALL                       { get; set; }
        public String  DIVBESLAG                      { get; set; }
        public Int32?  DIVBESLAGANTALL                { get; set; }
        public String  B20                            { get; set; }
        public Int32?  B20ANTALL                      { get; set; }
        public String  B21                            { get; set; }
        public Int32?  B21ANTALL                      { get; set; }
        /// <summary>
        /// UTFORING, DYTTING, FUGING and LISTVERK are plain strings with no quantity partner, and
        /// none of them appears in ClassicMbeHardwarePackage.
        /// </summary>
        public String  UTFORING                       { get; set; }
        public String  DYTTING                        { get; set; }
        public String  FUGING                         { get; set; }
        public String  LISTVERK                       { get; set; }
        /// <summary>
        /// DIVBESLAGMRK, SONESIKKRING, SLUTTTILLEG, SLUTTTILLEGANTALL, B60, B60ANTALL and B11 also
        /// exist in ClassicMbeHardwarePackage but in a different order, so copying between the
        /// classes must go by name, not by position.
        /// </summary>
        public String  DIVBESLAGMRK                   { get; set; }
        public String  SONESIKKRING                   { get; set; }
        /// <summary>
        /// The Revit-prefixed fields keep the underscore in their JSON keys, because nothing
        /// renames them.
        /// </summary>
        public String  Revit_LYDKRAV                  { get; set; }
        public String  SLUTTTILLEG                    { get; set; }
        public Int32?  SLUTTTILLEGANTALL              { get; set; }
        public String  B60                            { get; set; }
        public Int32?  B60ANTALL                      { get; set; }
        public String  A1                             { get; set; }
        public String  A2                             { get; set; }
        public String  A3                             { get; set; }
        public String  RevitID                        { get; set; }
        public String  Revit_FORMAT                   { get; set; }
        public String  Revit_VEGGTYKKELSE             { get; set; }
        public String  Revit_BRANN                    { get; set; }
        public String  B11                            { get; set; }
        /// <summary>
        /// rowversion is the only binary field; Newtonsoft.Json writes a byte array as a base64
        /// string and reads it back from one, and a null array stays null.
        /// </summary>
        public Byte[]  rowversion                     { get; set; }
    }
}
