/*
 * Wraps one text value; DoorDto uses it for D2 and D5 to D9.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto.Door
{
    public class DoorFieldDto
    {
        public string Content { get; set; }
    }
}
