/*
 * Flat record for one door in a project, holding its identity, location, quantities and many coded
 * attribute slots. The D members mix plain strings and DoorFieldDto wrappers, and the H members
 * mostly hold HardwareDto values, so callers must use each member's own type when reading or
 * writing a slot. The constructor creates the attached document list empty. Id and the timestamps
 * come from BaseDto, while DoorId and ProjectId are separate string members.
 */
using System;
using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    public class DoorDto : BaseDto
    {
        /// <summary>
        /// Creating the list here lets callers add attached documents at once. A JSON payload that
        /// omits the list keeps it empty, but an explicit null in the payload still replaces it.
        /// </summary>
        public DoorDto()
        {
            AttachedProjectDocumentList = new List<AttachedProjectDocumentDto>();
        }
        public string ProjectId { get; set; }
        public int MbeProductionId { get; set; }
        /// <summary>
        /// Nullable, so an unknown quantity stays null instead of reading as zero.
        /// </summary>
        public int? DoorQty { get; set; }
        public string DoorNo { get; set; }
        public string Building { get; set; }
        public string Comment { get; set; }
        public string Revision { get; set; }
        public string RoomNo { get; set; }
        public RoomTypeDto RoomType { get; set; }
        public string Func { get; set; }

        public string LR { get; set; }

        /// <summary>
        /// D2 and D5 to D9 are DoorFieldDto wrappers whose text sits in Content; the other D
        /// members are plain strings.
        /// </summary>
        public DoorFieldDto D2 { get; set; }

        public string D3 { get; set; }

        public string D4 { get; set; }

        public DoorFieldDto D5 { get; set; }

        public DoorFieldDto D6 { get; set; }

        public DoorFieldDto D7 { get; set; }

        public DoorFieldDto D8 { get; set; }

        public DoorFieldDto D9 { get; set; }

        public string D10 { get; set; }

        public string D11 { get; set; }

        /// <summary>
        /// Nullable count; null means no count was given, which is different from zero.
        /// </summary>
        public int? D11Qty { get; set; }
        public string D20 { get; set; }

        public string D21 { get; set; }

        public string D22 { get; set; }

        public string D23 { get; set; }

        public string D24 { get; set; }

        public string D25 { get; set; }

        public string D26 { get; set; }

        public string D27 { get; set; }

        public string D28 { get; set; }

        public string DC1 { get; set; }

        public string DC2 { get; set; }

        public string DC3 { get; set; }

        public string DC4 { get; set; }

        public string Floor { get; set; }

        public string Fly { get; set; }

        public string HB { get; set; }

        /// <summary>
        /// The H numbering has gaps (H4, H18, H20, H21, H34 and H36 to H39 do not exist), so a
        /// lookup by a built member name finds nothing for those numbers.
        /// </summary>
        public HardwareDto H1 { get; set; }

        public HardwareDto H10 { get; set; }

        public HardwareDto H11 { get; set; }

        public HardwareDto H12 { get; set; }

        public HardwareDto H13 { get; set; }

        public HardwareDto H14 { get; set; }

        public HardwareDto H15 { get; set; }

        public HardwareDto H16 { get; set; }

        public HardwareDto H17 { get; set; }

        public HardwareDto H19 { get; set; }

        public HardwareDto H2 { get; set; }

        public HardwareDto H22 { get; set; }

        public HardwareDto H23 { get; set; }

        public HardwareDto H24 { get; set; }

        public HardwareDto H25 { get; set; }

        /// <summary>
        /// Plain string, unlike the HardwareDto slots around it.
        /// </summary>
        public string H26 { get; set; }

        public HardwareDto H27 { get; set; }

        public HardwareDto H28 { get; set; }

        public HardwareDto H29 { get; set; }

        public HardwareDto H3 { get; set; }

        public HardwareDto H30 { get; set; }

        public HardwareDto H31 { get; set; }

        public HardwareDto H32 { get; set; }

        public HardwareDto H33 { get; set; }

        public HardwareDto H35 { get; set; }

        public HardwareDto H5 { get; set; }

        public HardwareDto H6 { get; set; }

        public HardwareDto H7 { get; set; }

        public HardwareDto H8 { get; set; }

        public HardwareDto H9 { get; set; }

        public HardwareDto H40 { get; set; }

        public HardwareDto H41 { get; set; }

        public HardwareDto H42 { get; set; }

        public HardwareDto H43 { get; set; }

        public HardwareDto H44 { get; set; }

        public HardwareDto H45 { get; set; }

        public HardwareDto H46 { get; set; }

        public HardwareDto H47 { get; set; }

        public HardwareDto H48 { get; set; }

        public HardwareDto H49 { get; set; }

        public string HC { get; set; }

        public string DoorBundle { get; set; }

        public string ChangedBy { get; set; }

        public string Panel { get; set; }

        public string Secure { get; set; }

        public string URF1 { get; set; }

        public string URF2 { get; set; }

        public string URF3 { get; set; }

        public string URF4 { get; set; }

        public string URF5 { get; set; }

        public string URF6 { get; set; }

        public string URF7 { get; set; }

        public string URF8 { get; set; }
        public RevitDto Revit { get; set; }
        /// <summary>
        /// DoorId is its own string, separate from the Id inherited from BaseDto; nothing here
        /// keeps the two in step.
        /// </summary>
        public string DoorId { get; set; }
        public string Status { get; set; }
        public List<AttachedProjectDocumentDto> AttachedProjectDocumentList { get; set; }
    }
}
