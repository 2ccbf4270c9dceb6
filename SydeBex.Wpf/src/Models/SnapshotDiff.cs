/*
 * Plain result row for one difference, with the display Header kept next to FieldName and a
 * nullable Qty; it holds no reference back to either snapshot.
 */
namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One difference between two snapshots.
    /// </summary>
    public class SnapshotDiff
    {
        public string FieldName { get; set; }
        public string Header { get; set; }
        public string Content { get; set; }
        public string Surface { get; set; }
        public int? Qty { get; set; }
        public string LR { get; set; }
        public string D10 { get; set; }
        public string Description { get; set; }
    }
}
