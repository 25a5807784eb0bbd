/*
 * Small helpers for values and tasks: InjectCode runs a side effect and returns the same value for
 * chaining, SelectTaskAsync maps a task's result after it completes, and RetryingUntilFlow re-runs
 * an async check until a test accepts its result.
 */
using VALLATIA.Portable.ADT.Fallible;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions
{
    public static class TaskExtensions
    {
        public static T InjectCode<T>(this T value, Action code)
        {
            if(code == null)
            {
                throw new ArgumentNullException(nameof(code));
            }

            code();
            return value;
        }

        public static T InjectCode<T>(this T value, Action<T> code)
        {
            if (code == null)
            {
                throw new ArgumentNullException(nameof(code));
            }

            code(value);
            return value;
        }

        public static AsyncFlow<T> RetryingUntilFlow<T>(Func<AsyncFlow<T>> condition, CancellationToken token, Func<CancellableFallible<T>, bool> test)
        {
            // Each awaited flow result goes through RetryingUntilAsync, and the resulting task is
            // cast back to AsyncFlow<T>.
            return (AsyncFlow<T>)RetryingUntilAsync(async () => await condition(), token, test);
        }

        public static async Task<TOut> SelectTaskAsync<TIn, TOut>(this Task<TIn> input, Func<TIn, TOut> selector) =>
            selector(await input);

        private static async Task<CancellableFallible<T>> RetryingUntilAsync<T>(Func<Task<CancellableFallible<T>>> condition, CancellationToken token, Func<CancellableFallible<T>, bool> test)
        {
            // No attempt limit: it loops until test accepts a result or the token is cancelled,
            // which throws at the check or during the 200 ms pause.
            while (true)
            {
                token.ThrowIfCancellationRequested();

                var result = await condition();
                if (test(result))
                {
                    return result;
                }
#pragma warning disable HAA0101
                await Task.Delay(200, token);
#pragma warning restore HAA0101
            }
        }
    }
}
