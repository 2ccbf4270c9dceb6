using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SydeBex.Wpf.Extension
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Puts newItem in place of the first item that matches; nothing changes when none matches.
        /// </summary>
        public static void ReplaceItem<T>(this ObservableCollection<T> collection, Func<T, bool> match, T newItem)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (match(collection[i]))
                {
                    collection[i] = newItem;
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the contents with the given items ordered by key. The items are read before the
        /// collection is cleared, so the source must not be the collection itself.
        /// </summary>
        public static void AddOrderedItems<T, K>(this ObservableCollection<T> collection, IEnumerable<T> items, Func<T, K> orderBy)
        {
            var ordered = items.OrderBy(orderBy).ToList();
            collection.Clear();
            foreach (var item in ordered)
            {
                collection.Add(item);
            }
        }

        public static void AddAll<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            return items.Any(match);
        }

        /// <summary>
        /// Removes the first item that matches; returns false when none matches.
        /// </summary>
        public static bool Remove<T>(this ObservableCollection<T> collection, Func<T, bool> match)
        {
            foreach (var item in collection)
            {
                if (match(item))
                {
                    return collection.Remove(item);
                }
            }
            return false;
        }

        public static void RemoveWhere<T>(this ObservableCollection<T> collection, Func<T, bool> match)
        {
            foreach (var item in collection.Where(match).ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
