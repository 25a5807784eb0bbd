using System.Collections;
using System.Collections.Generic;

namespace VALLATIA.Portable.ADT.ImmutableList
{
    /// <summary>
    /// A persistent singly linked list: prepending shares the tail, so the call stacks of the
    /// fallibles grow without copying.
    /// </summary>
    public sealed class ImmutableList<T> : IEnumerable<T>
    {
        private ImmutableList(T head, ImmutableList<T> tail)
        {
            Head = head;
            Tail = tail;
        }

        public T Head { get; }

        public ImmutableList<T> Tail { get; }

        public static ImmutableList<T> Singleton(T head) => new ImmutableList<T>(head, null);

        public static ImmutableList<T> operator +(T head, ImmutableList<T> tail) => new ImmutableList<T>(head, tail);

        public IEnumerator<T> GetEnumerator()
        {
            for (var node = this; node != null; node = node.Tail)
                yield return node.Head;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
