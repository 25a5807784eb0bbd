using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when both sequences hold equal items in the same order; two nulls are equal, a null
        /// never equals a sequence.
        /// </summary>
        public static bool ArrayEquals<T>(this IEnumerable<T> left, IEnumerable<T> right) =>
            left == null || right == null ? left == null && right == null : left.SequenceEqual(right);
    }
}
