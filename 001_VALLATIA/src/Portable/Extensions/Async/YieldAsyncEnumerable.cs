/*
 * Turns a push-style producer function into a pull-style async sequence. Every GetEnumerator gives
 * an enumerator whose first move starts the producer on the thread pool. The producer calls
 * YieldAsync per item and stays suspended until the reader takes that item, so the two alternate
 * one item at a time. The producer finishing or throwing completes a separate task, which ends the
 * sequence or passes the exception to the reader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions.Async {
    public sealed class YieldAsyncEnumerable<T> : IAsyncEnumerable<T>
    {
        public YieldAsyncEnumerable(Func<IYieldConsumer<T>, Task> producer)
        {
            this.producer = producer ?? throw new ArgumentNullException(nameof(producer));
        }

        public IAsyncEnumerator<T> GetEnumerator()
        {
            return new YieldEnumerator(producer);
        }

        readonly Func<IYieldConsumer<T>, Task> producer;

        sealed class YieldConsumer : IYieldConsumer<T>
        {
            public YieldConsumer(Func<YieldConsumer, Task> func)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await func(this);
                        done.SetResult(default(T));
                    }
                    catch (Exception ex)
                    {
                        done.SetException(ex);
                    }
                });
            }

            public async Task<Tuple<bool, T>> TryMoveNextAsync()
            {
                Task<T> result = await Task.WhenAny(
                    done.Task,
                    yielded.Task);
                // The sequence ends only when the producer has finished and no item is waiting.
                if (result == done.Task && !yielded.Task.IsCompleted)
                {
                    T val1 = await result;
                    return Tuple.Create(false, val1);
                }
                // The yield slot is replaced before releasing the producer. Completing consumed
                // can resume the producer inline, and its next YieldAsync must find an empty slot.
                yielded = new TaskCompletionSource<T>();
                consumed.SetResult(0);
                T val2 = await result;
                return Tuple.Create(true, val2);
            }

            public async Task YieldAsync(T value)
            {
                // A second yield without awaiting the first would overwrite a pending item, so it
                // throws instead.
                if (yielded.Task.IsCompleted)
                    throw new InvalidOperationException("You must await the result of Yield.");
                // The consumed signal is replaced before publishing the value, so the reader's
                // release targets the source this call awaits.
                consumed = new TaskCompletionSource<int>();
                yielded.SetResult(value);
                await consumed.Task;
            }
            readonly TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            TaskCompletionSource<int> consumed = new TaskCompletionSource<int>();
            TaskCompletionSource<T> yielded = new TaskCompletionSource<T>();
        }

        sealed class YieldEnumerator : AbstractAsyncEnumerator<T> {
            public YieldEnumerator(Func<IYieldConsumer<T>, Task> func) {
                // The Lazy delays starting the producer until the first move, and ensures it
                // starts once per enumerator.
                consumer = new Lazy<YieldConsumer>(() => new YieldConsumer(func));
            }

            protected override Task<Tuple<bool, T>> TryMoveNextAsync() {
                return consumer.Value.TryMoveNextAsync();
            }

            readonly Lazy<YieldConsumer> consumer;
        }
    }
}
