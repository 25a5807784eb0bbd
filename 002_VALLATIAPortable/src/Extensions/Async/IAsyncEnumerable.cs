/*
 * Async iteration contracts: enumerators advance through the awaited MoveNextAsync and expose
 * Current, while IYieldConsumer accepts pushed items; T is covariant for producers and
 * contravariant for the consumer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions.Async
{
    public interface IAsyncEnumerable<out T>
    {
        IAsyncEnumerator<T> GetEnumerator();
    }

    public interface IAsyncEnumerator<out T>
    {
        T Current { get; }
        Task<bool> MoveNextAsync();
    }

    public interface IYieldConsumer<in T>
    {
        Task YieldAsync(T arg);
    }
}
