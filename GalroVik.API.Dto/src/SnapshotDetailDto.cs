/*
 * One field value inside a snapshot, keyed by SnapshotId and FieldName, with content, Surf, width
 * and LR text, plus an optional count.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto
{
    public class SnapshotDetailDto : BaseDto
    {
        public string SnapshotId { get; set; }
        public string FieldName { get; set; }
        public string Content { get; set; }
        public string Surf { get; set; }
        public int? Count { get; set; }
        public string Width { get; set; }
        public string LR { get; set; }
    }
}
