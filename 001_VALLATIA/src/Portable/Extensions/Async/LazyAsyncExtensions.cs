/*
 * Composes LazyAsync values. Map returns a new LazyAsync that awaits the input only when it is
 * itself awaited. Select awaits a Fallible input right away and chains it through that Fallible's
 * own Select.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.Portable.Extensions.Async
{
    public static class LazyAsyncExtensions
    {
        /// <summary>
        /// The selector runs once, after the input completes. A null selector throws immediately,
        /// not at await time.
        /// </summary>
        public static LazyAsync<TOut> Map<TIn, TOut>(this LazyAsync<TIn> input, Func<TIn, TOut> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));
            return new LazyAsync<TOut>(async () =>
            {
                TIn r = await input;
                return selector(r);
            });
        }

        public static async Task<Fallible<TOut>> Select<TIn, TOut>(this LazyAsync<Fallible<TIn>> input, Func<TIn, Fallible<TOut>> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));
            Fallible<TIn> r = await input;
            return r.Select(selector);
        }
    }
}
