/*
 * Door record with Revit and MBEId keys, room links, host, snapshot bytes and a list of
 * properties. It has the same shape as IfcMbeDoorDto, but this constructor starts DoorDetails
 * empty, so the list is never null after construction.
 */
using GalroVik.API.DTO;
using System.Collections.Generic;

namespace GalroVik.API.Dto.Revit
{
    public class RevitDoorDto : BaseDto
    {
        public RevitDoorDto()
        {
            DoorDetails = new List<RevitDoorPropertyDto>();
        }

        public string ProjectId { get; set; }

        public string RevitId { get; set; }

        public string MBEId { get; set; }

        public string RoomId { get; set; }

        public string FromRoomId { get; set; }

        public string ToRoomId { get; set; }

        public string Host { get; set; }

        public byte[] SnapShot { get; set; }

        public List<RevitDoorPropertyDto> DoorDetails { get; set; }
    }
}
