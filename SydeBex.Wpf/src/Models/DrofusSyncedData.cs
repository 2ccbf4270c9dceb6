using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Result of a dRofus synchronisation.
    /// </summary>
    public class DrofusSyncedData
    {
        public IEnumerable<Door> UpdatedDoorList { get; set; }
    }
}
