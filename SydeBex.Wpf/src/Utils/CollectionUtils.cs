using System.Collections.Generic;

namespace SydeBex.Wpf.Utils
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Filter predicate that accepts every item, so assigning it shows the whole collection
        /// again.
        /// </summary>
        public static bool ResetFilter(object item)
        {
            return true;
        }
        /// <summary>
        /// Two null dictionaries are equal, and a null and a non-null one are not. Keys are matched
        /// by the dictionary's own comparer and values by object.Equals, so two null values match.
        /// </summary>
        public static bool IsDictionaryEqual<T, U>(Dictionary<T, U> x, Dictionary<T, U> y)
        {
            if (y == null) return x == null;
            if (x == null) return false;
            if (x == y) return true;
            if (x.Count != y.Count) return false;
            // Same number of key-value pairs, and every key of
            // x is in y and x and y values for that key are equal.
            foreach (var k in x.Keys)
            {
                if (!y.ContainsKey(k)) return false;
            }
            foreach (var k in x.Keys)
            {
                if (!object.Equals(x[k], y[k])) return false;
            }

            return true;
        }

        /// <summary>
        /// Only two nulls or the same reference count as equal. Two distinct objects with identical
        /// contents return false.
        /// </summary>
        public static bool IsObjectEqual<T, U>(T x, U y)
        {
            // If both are null, or both are same instance, return true.
            if (y == null) return x == null;
            if (x == null) return false;
            if ((object)x == (object)y) return true;
            // If all else fails return false.
            return false;
        }
    }
}
