/*
 * One recorded change to a door field: old and new values, quantities and surfaces, with who made
 * it, when, and the revision text. RevisionInformationDto in the same file carries only a revision
 * and its description.
 */
using GalroVik.API.DTO;
using System;

namespace GalroVik.API.Dto
{
    public class RevisionDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string DoorId { get; set; }
        public string DoorNo { get; set; }
        /// <summary>
        /// Quantities are nullable ints, so a missing count stays null rather than zero.
        /// </summary>
        public int? DoorQty { get; set; }
        public int ProjectStructureId { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public int? OldQty { get; set; }
        public int? NewQty { get; set; }
        public string OldSurface { get; set; }
        public string NewSurface { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Not nullable, so an unset date stays DateTime.MinValue.
        /// </summary>
        public DateTime RevisionDate { get; set; }
        public string FieldName { get; set; }
        public string Description { get; set; }
        public string RevisionValue{ get; set; }
        public string UserName { get; set; }
    }

    public class RevisionInformationDto
    {
        public string Revision { get; set; }
        public string RevDescription { get; set; }
    }
}
