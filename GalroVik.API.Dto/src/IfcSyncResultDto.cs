/*
 * Result of a sync run: the synced doors with their count, and the Revit doors reported for
 * duplicate keys.
 */
using System.Collections.Generic;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Revit;

namespace GalroVik.API.Dto
{
    public class IfcSyncResultDto
    {
        /// <summary>
        /// Set on its own, so nothing here keeps it equal to the number of items in SyncedDoors.
        /// </summary>
        public int SyncedDoorsCount { get; set; }

        public IEnumerable<DoorDto> SyncedDoors { get; set; }

        public IEnumerable<RevitDoorDto> DuplicateKeyDoors { get; set; }
    }
}
