using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A row of the hardware collection grid.
    /// </summary>
    public class HardwareCollection
    {
        public Guid Id { get; set; }
        public string Content { get; set; }
    }
}
