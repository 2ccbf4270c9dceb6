/*
 * Treats two doors as equal only when their DoorNo strings match exactly; a door with an empty or
 * null number equals no door.
 */
using SydeBex.Wpf.Models;
using System.Collections.Generic;

namespace SydeBex.Wpf.Utils.Comparers
{
    public class DoorNoEqualityComparer : IEqualityComparer<Door>
    {
        public bool Equals(Door x, Door y)
        {
            return !string.IsNullOrEmpty(x.DoorNo) && x.DoorNo.Equals(y.DoorNo);
        }

        public int GetHashCode(Door obj)
        {
            return obj.DoorNo?.GetHashCode() ?? 0;
        }
    }
}
