using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A row of the hardware collection grid: one hardware value of a door field with its summed
    /// quantity. LR and D10 (door width) are set only in the detailed view, Surface in the
    /// detailed and surface views.
    /// </summary>
    public class HardwareCollection
    {
        public Guid Id { get; set; }
        public string FieldName { get; set; }
        public string Header { get; set; }
        public string Content { get; set; }
        public int Qty { get; set; }
        public string LR { get; set; }
        public string Surface { get; set; }
        public string D10 { get; set; }
        public string Supplier { get; set; }
        public string Description { get; set; }
    }
}
