/*
 * Door record with Revit and MBEId keys, room links, host, snapshot bytes and a list of
 * IfcDoorPropertyDto details.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto
{
    public class IfcMbeDoorDto : BaseDto
    {
        public string ProjectId { get; set; }

        public string RevitId { get; set; }

        public string MBEId { get; set; }

        public string RoomId { get; set; }

        public string FromRoomId { get; set; }

        public string ToRoomId { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Json.NET writes byte arrays as base64 strings.
        /// </summary>
        public byte[] SnapShot { get; set; }

        /// <summary>
        /// No constructor sets this list, so it is null until assigned, unlike DoorDetails in
        /// RevitDoorDto.
        /// </summary>
        public List<IfcDoorPropertyDto> DoorDetails { get; set; }
    }
}
