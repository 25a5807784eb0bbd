using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.ADT.Maybe
{
    /// <summary>
    /// A value that may be missing; a sequence of zero or one item, so LINQ queries run over it.
    /// </summary>
    public struct Maybe<T> : IEnumerable<T>
    {
        private readonly T value;

        public Maybe(T value)
        {
            this.value = value;
            HasValue = value != null;
        }

        public bool HasValue { get; }

        public T Value => HasValue ? value : throw new InvalidOperationException("No value");

        public static implicit operator Maybe<T>(T value) => new Maybe<T>(value);

        public IEnumerator<T> GetEnumerator()
        {
            if (HasValue)
                yield return value;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class MaybeExtensions
    {
        public static Maybe<T> ToMaybe<T>(this T value) => new Maybe<T>(value);

        public static Maybe<T> MaybeAs<T>(this object value) where T : class => new Maybe<T>(value as T);

        public static T OrElse<T>(this IEnumerable<T> maybe, Func<T> otherwise)
        {
            foreach (var item in maybe)
                return item;
            return otherwise();
        }
    }
}
