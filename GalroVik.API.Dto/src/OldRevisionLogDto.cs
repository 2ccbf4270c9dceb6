/*
 * Stored revision log record: the project and door it concerns, the old and new values for a
 * change, who made it, and descriptive text.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto
{
    public class OldRevisionLogDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string SilverlightProjectId { get; set; }
        public int RevisionId { get; set; }
        public string DoorNo { get; set; }
        public int AntallDoors { get; set; }
        public int RevisionChangeType { get; set; }
        /// <summary>
        /// ProjectStructureId is a string here but an int in RevisionDto, so copying between the
        /// two needs a conversion.
        /// </summary>
        public string ProjectStructureId { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string OldAntall { get; set; }
        public string NewAntall { get; set; }
        public string OldOverflate { get; set; }
        public string NewOverflate { get; set; }
        /// <summary>
        /// UserId is an int and RevisionDate a string here, whereas RevisionDto uses a string user
        /// id and a DateTime, so mapping between them needs parsing.
        /// </summary>
        public int UserId { get; set; }
        public string RevisionDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Revision1 { get; set; }
        public string Project { get; set; }        
        public string ProjectStructure { get; set; }


    }
}
