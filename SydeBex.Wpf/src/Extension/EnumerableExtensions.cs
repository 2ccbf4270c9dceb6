using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.Extension
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Full outer join on equal keys: every matching pair, and each unmatched item on either
        /// side paired with default. Results with the same distinct key are kept once (the first).
        /// The query is deferred.
        /// </summary>
        public static IEnumerable<R> FullOuterJoinDistinct<A, B, K, R, D>(this IEnumerable<A> left, IEnumerable<B> right,
            Func<A, K> leftKey, Func<B, K> rightKey, Func<A, B, R> projection, Func<R, D> distinctKey)
        {
            return Join(left, right, leftKey, rightKey, projection)
                .GroupBy(distinctKey)
                .Select(g => g.First());
        }

        private static IEnumerable<R> Join<A, B, K, R>(IEnumerable<A> left, IEnumerable<B> right,
            Func<A, K> leftKey, Func<B, K> rightKey, Func<A, B, R> projection)
        {
            var leftLookup = left.ToLookup(leftKey);
            var rightLookup = right.ToLookup(rightKey);
            var keys = leftLookup.Select(g => g.Key).Union(rightLookup.Select(g => g.Key));

            foreach (var key in keys)
            {
                foreach (var a in leftLookup[key].DefaultIfEmpty())
                {
                    foreach (var b in rightLookup[key].DefaultIfEmpty())
                    {
                        yield return projection(a, b);
                    }
                }
            }
        }
    }
}
