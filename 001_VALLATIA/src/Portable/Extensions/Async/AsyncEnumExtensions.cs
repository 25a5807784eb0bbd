/*
 * Provides LINQ-style operators over the project's IAsyncEnumerable, which is read with
 * GetEnumerator, MoveNextAsync and Current. Most operators return a YieldAsyncEnumerable. Its
 * producer pulls from the input with ForEachAsync and pushes each result through
 * consumer.YieldAsync, awaiting it so the producer only runs as fast as the reader takes items.
 * Terminal methods such as FirstOrDefaultAsync, the ForEach methods and ToListAsync drive an
 * enumerator directly. InfiniteAndClean re-creates a source pass after pass and hands each pass's
 * items to a cleaner, while Parallel merges several sources as their next items become ready.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.Extensions.Async
{
    public static class AsyncEnumExtensions
    {
        /// <summary>
        /// Receives the set of items yielded during one pass, plus the consumer so it can yield
        /// more. Returning true ends the repetition in InfiniteAndClean.
        /// </summary>
        public delegate Task<bool> CleanDelegate<T>(HashSet<T> collected, IYieldConsumer<T> consumer);

        /// <summary>
        /// Nothing runs until the result is enumerated. Right is only started after left reports no
        /// more items, so the output is every left item followed by every right item.
        /// </summary>
        public static IAsyncEnumerable<T> Concat<T>(this IAsyncEnumerable<T> left, IAsyncEnumerable<T> right)
        {
            return new YieldAsyncEnumerable<T>(async consumer =>
            {
                await YieldAllAsync(consumer, left);
                await YieldAllAsync(consumer, right);
            });
        }

        /// <summary>
        /// Filters first, then reads at most one item from the filtered sequence.
        /// </summary>
        public static Task<T> FirstOrDefaultAsync<T>(this IAsyncEnumerable<T> input, Func<T, bool> selector)
        {
            return input.Where(selector).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Calls MoveNextAsync once. An empty input gives default(T), e.g. null for reference types
        /// or 0 for int.
        /// </summary>
        public static async Task<T> FirstOrDefaultAsync<T>(this IAsyncEnumerable<T> input)
        {
            IAsyncEnumerator<T> enumerator = input.GetEnumerator();
            if (!await enumerator.MoveNextAsync()) return default(T);
            return enumerator.Current;
        }

        /// <summary>
        /// Each action runs synchronously before the next item is requested, so items are handled
        /// strictly in order.
        /// </summary>
        [DebuggerStepThrough]
        public static async Task ForEachActionAsync<T>(this IAsyncEnumerable<T> input, Action<T> action)
        {
            IAsyncEnumerator<T> enumerator = input.GetEnumerator();
            while (await enumerator.MoveNextAsync())
            {
                action(enumerator.Current);
            }
        }

        /// <summary>
        /// Each returned task is awaited before the next MoveNextAsync, so actions never overlap.
        /// </summary>
        [DebuggerStepThrough]
        public static async Task ForEachAsync<T>(this IAsyncEnumerable<T> input, Func<T, Task> action)
        {
            IAsyncEnumerator<T> enumerator = input.GetEnumerator();
            while (await enumerator.MoveNextAsync())
            {
                await action(enumerator.Current);
            }
        }

        /// <summary>
        /// Each pass calls source() for a fresh sequence, yields all its items while collecting
        /// them, then runs the cleaner. The loop ends when the cleaner returns true or cancellation
        /// is seen. Cancellation is only checked between passes and while paused, so a pass in
        /// progress is not interrupted.
        /// </summary>
        public static IAsyncEnumerable<T> InfiniteAndClean<T>(this Func<IAsyncEnumerable<T>> source, CleanDelegate<T> cleaner, 
            System.Threading.CancellationToken token, Func<bool> paused) where T: class
        {
            return new YieldAsyncEnumerable<T>(async consumer =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        // Collection uses a HashSet, so an item yielded twice in one pass appears
                        // once in the set given to the cleaner.
                        HashSet<T> collected = await YieldAllAndCollectAsync(source(), consumer);
                        if (await cleaner(collected, consumer))
                            break;
                        // The pause is only checked after a completed pass, polling every 200 ms
                        // until unpaused or cancelled.
                        while (paused() && !token.IsCancellationRequested)
                        {
                            await Task.Delay(200);
                        }
                        continue;
                    }
                    catch (Exception e)
                    {
                        // The exception is logged and a new pass starts with another source()
                        // call. If every pass throws, the token is the only way out.
                        Logger.E(LogTag.UI, e);
                        continue;
                    }
                }
            });
        }

        /// <summary>
        /// The wrapper's ToString returns the name, which is what the log lines in
        /// YieldAllAndCollectAsync print for a source.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<T> Named<T>(this IAsyncEnumerable<T> input, string name)
        {
            return new NamedAsyncEnumerable<T>(input, name);
        }

        /// <summary>
        /// Starts one MoveNextAsync on every input at once, keyed by its position (three inputs
        /// give keys 0, 1, 2). Each round waits for any pending move, then checks every entry. A
        /// move that completed with true yields Current and starts that source's next move. One
        /// that completed with false removes the source. Items of one source keep their order,
        /// while order across sources follows completion. The sequence ends when all sources are
        /// removed.
        /// </summary>
        public static IAsyncEnumerable<T> Parallel<T>(IEnumerable<IAsyncEnumerable<T>> input)
        {
            return new YieldAsyncEnumerable<T>(async consumer =>
            {
                Logger.G("prelude");
                // Maps each input's position to its enumerator and that enumerator's pending move
                // task.
                var enumerables = input
                    .Select(enumerable => enumerable.GetEnumerator())
                    .Select((d, i) => Tuple.Create(i, d, d.MoveNextAsync()))
                    .ToDictionary(t => t.Item1, t => Tuple.Create(t.Item2, t.Item3));

                Logger.G($"before while, enumerables.Count is {enumerables.Count}");

                while (enumerables.Count > 0)
                {
                    await Task.WhenAny(enumerables.Values.Select(t => t.Item2));
                    Logger.G("got something");

                    var toRemove = new List<int>();

                    // Iterates a snapshot because entries are reassigned inside the loop, and
                    // changing a Dictionary while enumerating it throws.
                    foreach (var tuple in enumerables.ToArray())
                    {
                        IAsyncEnumerator<T> enumerator = tuple.Value.Item1;
                        Task<bool> task = tuple.Value.Item2;
                        if (task.IsCompleted || task.IsFaulted)
                        {
                            Logger.G($"Task #{tuple.Key} is ready");
                            // The task has already completed here. If it faulted, awaiting
                            // rethrows and the merged sequence ends with that exception.
                            if (!await task)
                            {
                                Logger.G($"Task #{tuple.Key} is going to be removed");
                                toRemove.Add(tuple.Key);
                                continue;
                            }
                            var current = enumerator.Current;
                            Logger.G($"Got {current}");
                            // The reader must take the item before this source's next move starts,
                            // so each source has at most one pending move.
                            await consumer.YieldAsync(current);
                            Logger.G($"Yielded {current}"); 
                            enumerables[tuple.Key] = Tuple.Create(enumerator, Task.Run(() => enumerator.MoveNextAsync()));
                        }
                        else
                        {
                            Logger.G($"Task #{tuple.Key} is not ready");
                        }
                    }

                    // Removal waits until after the pass over the snapshot, so keys are only
                    // removed once the loop no longer needs them.
                    foreach (var index in toRemove)
                    {
                        enumerables.Remove(index);
                    }
                }
            });
        }
        /// <summary>
        /// Holds each item before yielding it, polling the controller every 10 ms while it returns
        /// true. The controller is re-asked about the same item, so only outside state can release
        /// it. "paused" and "unpaused" are logged once per held item.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<T> PauseWhile<T>(this IAsyncEnumerable<T> input, Func<T, bool> controller)
        {
            return new YieldAsyncEnumerable<T>(consumer =>
                input.ForEachAsync(async val =>
                    {
                        var logged = false;
                        while (controller(val))
                        {
                            if(!logged)
                                Logger.G($"paused");
                            logged = true;
                            await Task.Delay(10);
                        }
                        if (logged)
                            Logger.G($"unpaused");
                        await consumer.YieldAsync(val);
                    }
                )
            );
        }

        [DebuggerStepThrough]
        public static IAsyncEnumerable<TOut> Select<TIn, TOut>(this IAsyncEnumerable<TIn> input, Func<TIn, TOut> selector)
        {
            return new YieldAsyncEnumerable<TOut>(consumer => input.ForEachAsync(async val => await consumer.YieldAsync(selector(val))));
        }

        /// <summary>
        /// Each selector task is awaited before the next item is read, so selectors run one at a
        /// time.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<TOut> Select<TIn, TOut>(this IAsyncEnumerable<TIn> input, Func<TIn, Task<TOut>> selector)
        {
            return new YieldAsyncEnumerable<TOut>(consumer => input.ForEachAsync(async val => await consumer.YieldAsync(await selector(val))));
        }

        /// <summary>
        /// Yields the result of awaiting each AsyncFlow, using the task-returning Select above.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<CancellableFallible<TOut>> Select<TIn, TOut>(this IAsyncEnumerable<TIn> input, Func<TIn, AsyncFlow<TOut>> selector)
        {
            return input.Select(async i => await selector(i));
        }

        /// <summary>
        /// Keeps only entries that are non-null and whose OrDefault() value is non-null, unwrapping
        /// them to T.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<T> Try<T>(this IAsyncEnumerable<Fallible<T>?> input) where T: class
        {
            return input.Select(i => i == null ? null : i.Value.OrDefault()).Where(i => i != null);
        }

        [DebuggerStepThrough]
        public static IEnumerable<T> Try<T>(this IEnumerable<Fallible<T>?> input) where T : class
        {
            return input.Select(i => i == null ? null : i.Value.OrDefault()).Where(i => i != null);
        }

        /// <summary>
        /// This shape lets C# query syntax with two from clauses work. Each input item produces
        /// exactly one output, combining the item with its awaited inner value.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<TOut> SelectMany<TIn, TMid, TOut>(this IAsyncEnumerable<TIn> input, Func<TIn, Task<TMid>> inner, Func<TIn, TMid, TOut> outer)
        {
            return input.Select(async i => outer(i, await inner(i)));
        }

        /// <summary>
        /// The inner LazyAsync is awaited through its GetAwaiter, so its factory runs at most once
        /// even if awaited elsewhere.
        /// </summary>
        [DebuggerStepThrough]
        public static IAsyncEnumerable<TOut> SelectMany<TIn, TMid, TOut>(this IAsyncEnumerable<TIn> input, Func<TIn, LazyAsync<TMid>> inner, Func<TIn, TMid, TOut> outer)
        {
            return input.Select(async i => outer(i, await inner(i)));
        }

        /// <summary>
        /// Stops at the first item failing the condition. That item is not yielded and the input is
        /// not read further.
        /// </summary>
        public static IAsyncEnumerable<T> TakeWhile<T>(this IAsyncEnumerable<T> input, Func<T, bool> condition)
        {
            return new YieldAsyncEnumerable<T>(async consumer =>
            {
                IAsyncEnumerator<T> enumerator = input.GetEnumerator();
                while (await enumerator.MoveNextAsync())
                {
                    if (!condition(enumerator.Current))
                        return;
                    await consumer.YieldAsync(enumerator.Current);
                }
            });
        }

        /// <summary>
        /// The synchronous input is enumerated again on every enumeration of the result, inside
        /// that enumeration's producer.
        /// </summary>
        public static IAsyncEnumerable<T> ToAsyncEnumerable<T>(this IEnumerable<T> input)
        {
            return new YieldAsyncEnumerable<T>(async consumer =>
            {
                foreach (T val in input)
                {
                    await consumer.YieldAsync(val);
                }
            });
        }

        /// <summary>
        /// Only completes when the input ends, so for an endless sequence such as InfiniteAndClean
        /// it does not return.
        /// </summary>
        public static async Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> input)
        {
            var result = new List<T>();
            await input.ForEachActionAsync(result.Add);
            return result;
        }

        /// <summary>
        /// Exposes ToListAsync as a delegate value for callers that need a Func.
        /// </summary>
        public static Func<IAsyncEnumerable<T>, Task<List<T>>> ToListSelector<T>() => ToListAsync;

        public static IAsyncEnumerable<T> Where<T>(this IAsyncEnumerable<T> input, Func<T, bool> selector)
        {
            return new YieldAsyncEnumerable<T>(consumer =>
                input.ForEachAsync(async val =>
                {
                    if (selector(val))
                        await consumer.YieldAsync(val);
                }));
        }

        /// <summary>
        /// Yields only the first item for each key; keys a, b, a yield the first two items. The set
        /// is created inside the producer, so every enumeration starts empty.
        /// </summary>
        public static IAsyncEnumerable<T> DistinctBy<T, TV>(this IAsyncEnumerable<T> input, Func<T, TV> selector) where TV: IEquatable<TV>
        {
            return new YieldAsyncEnumerable<T>(consumer =>
            {
                HashSet<TV> seen = new HashSet<TV>();
                return input.ForEachAsync(async val =>
                {
                    TV v = selector(val);
                    if (seen.Add(v))
                        await consumer.YieldAsync(val);
                });
            });
        }

        /// <summary>
        /// The predicate is awaited per item before the next item is read.
        /// </summary>
        public static IAsyncEnumerable<T> Where<T>(this IAsyncEnumerable<T> input, Func<T, Task<bool>> selector)
        {
            return new YieldAsyncEnumerable<T>(consumer =>
                input.ForEachAsync(async val =>
                {
                    if (await selector(val))
                        await consumer.YieldAsync(val);
                }));
        }

        /// <summary>
        /// Forwards every item of another async sequence into this consumer, awaiting each yield.
        /// This is how producers such as Concat embed other sequences.
        /// </summary>
        public static Task YieldAllAsync<T>(this IYieldConsumer<T> consumer, IAsyncEnumerable<T> input)
        {
            if (consumer == null)
                throw new ArgumentNullException(nameof(consumer));
            return input.ForEachAsync(consumer.YieldAsync);
        }

        /// <summary>
        /// Same for a synchronous sequence. Only the input is null-checked here.
        /// </summary>
        public static async Task YieldAllAsync<T>(this IYieldConsumer<T> consumer, IEnumerable<T> input)
        {
            if(input == null)
                throw new ArgumentNullException(nameof(input));
            foreach (T val in input)
            {
                await consumer.YieldAsync(val);
            }
        }

        /// <summary>
        /// Yields every item like YieldAllAsync, also recording each in a set and logging the pass
        /// duration in milliseconds. Duplicates are yielded each time but stored once, using the
        /// set's default equality.
        /// </summary>
        static async Task<HashSet<T>> YieldAllAndCollectAsync<T>(this IAsyncEnumerable<T> source, IYieldConsumer<T> consumer)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            Logger.D(LogTag.Serial, $"Starting enumeration for {source}");
            DateTime start = DateTime.Now;
            IAsyncEnumerator<T> enumerator = source.GetEnumerator();
            HashSet<T> found = new HashSet<T>();
            Logger.G("before while");

            while (await enumerator.MoveNextAsync())
            {
                T val = enumerator.Current;
                found.Add(val);
                Logger.D(LogTag.Serial, $"Yielding and collecting {val}");
                await consumer.YieldAsync(val);
            }

            Logger.D(LogTag.Serial, $"Enumeration done for {source} in {(DateTime.Now - start).TotalMilliseconds}ms, now cleaning");
            return found;
        }
    }
}
