using System;
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.Model
{
    /// <summary>
    /// Equality and hashing helpers shared by the model classes.
    /// </summary>
    public static class Model
    {
        /// <summary>
        /// Combines the hashes of the pieces in order; a null piece hashes to 0.
        /// </summary>
        public static int Hash(params object[] toHash) =>
            toHash.Aggregate(0, (current, piece) => current * 397 ^ (piece?.GetHashCode() ?? 0));

        /// <summary>
        /// Two nulls are equal, a null never equals a collection; otherwise both sides are sorted by
        /// ToString and compared item by item, so the order of the items does not matter.
        /// </summary>
        public static bool OrderedEquals<T>(IEnumerable<T> left, IEnumerable<T> right) where T : IEquatable<T>
        {
            if (left == null || right == null)
                return left == null == (right == null);
            return left.OrderBy(t => t.ToString()).SequenceEqual(right.OrderBy(t => t.ToString()));
        }
    }
}
