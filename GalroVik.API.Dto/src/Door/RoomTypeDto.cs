/*
 * Wraps a single Content string for one room type entry.
 */
namespace GalroVik.API.Dto.Door
{
    public class RoomTypeDto
    {
        public string Content { get; set; }
    }
}
