/*
 * A minimal async sequence: an enumerator advances with MoveNextAsync and exposes Current, and
 * IYieldConsumer takes items one at a time through YieldAsync.
 */
using VALLATIA.Portable.Extensions.Async;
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
