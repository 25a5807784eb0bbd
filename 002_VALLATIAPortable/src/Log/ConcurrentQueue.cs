/*
 * Wraps a plain Queue<T> so that every operation takes one private lock, letting several threads
 * enqueue, dequeue, count and take snapshots without corrupting the queue.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.Log
{
    public class ConcurrentQueue<T>
    {
        /// <summary>
        /// This single monitor guards inner, so any new member that touches inner must lock it too.
        /// </summary>
        private readonly object @lock = new object();
        private readonly Queue<T> inner = new Queue<T>();


        public int Count
        {
            get
            {
                lock (@lock)
                {
                    return inner.Count;
                }
            }
        }

        public void Enqueue(T value)
        {
            lock (@lock)
            {
                inner.Enqueue(value);
            }
        }

        public T[] ToArray()
        {
            lock (@lock)
            {
                return inner.ToArray();
            }
        }

        public bool TryDequeue(out T value)
        {
            lock (@lock)
            {
                // The check and the dequeue happen under one lock, so no other thread can empty
                // the queue between them; on an empty queue the out value is default(T) and the
                // result is false.
                if (inner.Count > 0)
                {
                    value = inner.Dequeue();
                    return true;
                }

                value = default(T);
                return false;
            }
        }
    }
}
