/*
 * Pairs a door id with its field changes; the constructor starts Changes as an empty list, so it
 * is non-null until a caller replaces it.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Door
{
    public class DoorUpdateDto
    {
        public DoorUpdateDto()
        {
            Changes = new List<DoorValueDto>();
        }

        public string DoorId { get; set; }
        public List<DoorValueDto> Changes { get; set; }
    }
}
