/*
 * Holds a head plus an array copy of the tail, and enumerates the head first and then each tail
 * item through a hand-written enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Droid.Controller
{
	// A non-empty immutable list.
	struct NonEmptyList<T> : IEnumerable<T>
	{
		public NonEmptyList(T head, IEnumerable<T> tail)
		{
			Head = head;
			this.tail = tail.ToArray();
		}

		public T Head { get; }

		public IEnumerable<T> Tail => tail;

		readonly T[] tail;

		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(Head, tail);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		class Enumerator : IEnumerator<T>
		{
			public Enumerator(T head, T[] tail)
			{
				this.head = head;
				this.tail = tail;
			}

			int index = -1;
			readonly T head;
			readonly T[] tail;

			public T Current
			{
				get
				{
					// Index -1 (before MoveNext) and 0 both yield the head, and index i above 0
					// yields tail[i - 1]. With a two-item tail, MoveNext returns true for indices
					// 0, 1 and 2.
					if (0 >= index)
					{
						return head;
					}
					return tail[index - 1];
				}
			}

			object IEnumerator.Current => Current;

			public void Dispose() { }

			public bool MoveNext()
			{
				++index;
				return index <= tail.Length;
			}

			public void Reset()
			{
				index = -1;
			}
		}
	}
}
