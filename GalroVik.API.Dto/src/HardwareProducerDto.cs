/*
 * Stored record tying a named producer to one field of a project, with content and Surf text, plus
 * BaseDto's id and timestamps.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto
{
    public class HardwareProducerDto : BaseDto
    {
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string FieldName { get; set; }
        public string Content { get; set; }
        public string Surf { get; set; }
    }
}
