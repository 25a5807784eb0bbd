/*
 * Splits one sequence into two lazily read enumerators, one for items the predicate maps to true
 * and one for the rest, both drawing from a single shared source enumerator. When one side reads
 * past items that belong to the other, it parks them in the other side's queue, so each item is
 * delivered once and each side keeps source order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VALLATIA.Portable.Extensions
{
    public static class PartitionEnumerable<T>
    {
        public static Tuple<IEnumerator<T>, IEnumerator<T>> GetEnumerators(IEnumerable<T> source, Func<T, bool> partitioner)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (partitioner == null) throw new ArgumentNullException(nameof(partitioner));

            var baseEnumerator = source.GetEnumerator();
            var q1 = new Queue<T>();
            var q2 = new Queue<T>();
            IEnumerator<T> matching = new Enumerator(baseEnumerator, partitioner, true, q1, q2);
            // The queues are passed in swapped order, so each side's own queue is the other's
            // overflow queue.
            IEnumerator<T> rest = new Enumerator(baseEnumerator, partitioner, false, q2, q1);

            return Tuple.Create(matching, rest);
        }

        private sealed class Enumerator : IEnumerator<T>
        {
            private readonly bool filterOn;
            private readonly IEnumerator<T> input;
            private readonly Queue<T> otherQueue;
            private readonly Queue<T> ownQueue;
            private readonly Func<T, bool> partitioner;

            public Enumerator(IEnumerator<T> input, Func<T, bool> partitioner, bool filterOn, Queue<T> ownQueue, Queue<T> otherQueue)
            {
                this.input = input ?? throw new ArgumentNullException(nameof(input));
                this.partitioner = partitioner ?? throw new ArgumentNullException(nameof(partitioner));
                this.filterOn = filterOn;
                this.ownQueue = ownQueue ?? throw new ArgumentNullException(nameof(ownQueue));
                this.otherQueue = otherQueue ?? throw new ArgumentNullException(nameof(otherQueue));
            }

            public T Current { get; private set; }

            object IEnumerator.Current => Current;

            /// <summary>
            /// The source enumerator is shared, so disposing either side disposes it for both.
            /// </summary>
            public void Dispose()
            {
                input.Dispose();
            }

            public bool MoveNext()
            {
                // Items the other side already pulled are served before reading further from the
                // source.
                if (ownQueue.Count > 0)
                {
                    Current = ownQueue.Dequeue();
                    return true;
                }
                else
                {
                    while (input.MoveNext())
                    {
                        var curr = input.Current;
                        if (partitioner(curr) == filterOn)
                        {
                            Current = curr;
                            return true;
                        }
                        else
                        {
                            // Example with an even-number predicate over 1, 2, 3, 4: the first
                            // MoveNext on the matching side queues 1 for the other side and yields
                            // 2.
                            otherQueue.Enqueue(curr);
                        }
                    }
                }

                return false;
            }

            public void Reset()
            {
                // Resetting either side rewinds the shared source and empties both queues.
                input.Reset();
                ownQueue.Clear();
                otherQueue.Clear();
            }
        }
    }
}
