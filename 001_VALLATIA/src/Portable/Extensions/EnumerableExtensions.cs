using System;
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

        /// <summary>
        /// The head, then the tail.
        /// </summary>
        public static IEnumerable<T> Cons<T>(T head, IEnumerable<T> tail) => head.Singleton().Concat(tail);

        /// <summary>
        /// The arrays joined, in order, into one.
        /// </summary>
        public static T[] Concat<T>(this IEnumerable<T[]> arrays) => arrays.SelectMany(array => array).ToArray();

        public static IEnumerable<T> Singleton<T>(this T value)
        {
            yield return value;
        }

        /// <summary>
        /// The matching items and the rest, read from one pass over the source.
        /// </summary>
        public static Tuple<IEnumerator<T>, IEnumerator<T>> Partition<T>(this IEnumerable<T> source, Func<T, bool> partitioner) =>
            PartitionEnumerable<T>.GetEnumerators(source, partitioner);
    }
}
