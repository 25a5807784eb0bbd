/*
 * Adapts a subclass's one-step fetch, TryMoveNextAsync, into an async enumerator whose Current
 * throws InvalidOperationException before the first MoveNextAsync or after a step found no item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions.Async
{
    public abstract class AbstractAsyncEnumerator<T> : IAsyncEnumerator<T>
    {
        private T current;
        private bool finished;
        private bool started;

        public T Current
        {
            get
            {
                if (!started)
                    throw new InvalidOperationException("Called Current before MoveNextAsync");
                if (finished)
                    throw new InvalidOperationException("Called Current after end of iteration");
                return current;
            }
        }

        public async Task<bool> MoveNextAsync()
        {
            started = true;
            // Item1 tells whether an item was produced and Item2 is the item; once Item1 is false
            // the end is recorded.
            var moved = await TryMoveNextAsync();
            current = moved.Item2;
            finished = !moved.Item1;
            return moved.Item1;
        }

        protected abstract Task<Tuple<bool, T>> TryMoveNextAsync();
    }
}
