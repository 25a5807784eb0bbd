/*
 * Wraps a task that yields a CancellableFallible result so asynchronous steps can be chained,
 * including with LINQ query syntax. Each step runs only after the previous one succeeded, while
 * cancellation and failure are passed on. Implicit conversions lift plain values, error codes,
 * fallibles and tasks of them into a flow, mostly through AsyncFlowExtensions.LiftFlow, and
 * GetAwaiter makes the struct directly awaitable. Most combinators define a local async Match that
 * awaits this flow, switches on Cancelled, Failed and Success, and returns the new task as a flow;
 * a null result makes them throw ArgumentOutOfRangeException.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.AsyncFlow;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable
{
    public struct AsyncFlow<T>
    {
        /// <summary>
        /// The struct's only state. A default instance holds null here, so awaiting it throws
        /// before any matching happens.
        /// </summary>
        readonly Task<CancellableFallible<T>> value;

        /// <summary>
        /// Private, so callers build flows through the implicit conversions; only the
        /// Task&lt;CancellableFallible&lt;T&gt;&gt; conversion calls it directly.
        /// </summary>
        AsyncFlow(Task<CancellableFallible<T>> value) => this.value = value;

        /// <summary>
        /// An error code becomes a Failed with a null message, which then goes through the
        /// CancellableFallible conversion below to become a flow.
        /// </summary>
        public static implicit operator AsyncFlow<T>(ErrorCode code) => (CancellableFallible<T>)new Failed<T>(null, code);


        public static implicit operator AsyncFlow<T>(T value) => AsyncFlowExtensions.LiftFlow<T>(value);
        public static implicit operator AsyncFlow<T>(Fallible<T>? value) => AsyncFlowExtensions.LiftFlow<T>(value);
        public static implicit operator AsyncFlow<T>(CancellableFallible<T> value) => AsyncFlowExtensions.LiftFlow<T>(value);

        public static implicit operator AsyncFlow<T>(Task<Fallible<T>> value) => AsyncFlowExtensions.LiftFlow<T>(value);
        /// <summary>
        /// The only conversion that wraps the task as it is, without lifting.
        /// </summary>
        public static implicit operator AsyncFlow<T>(Task<CancellableFallible<T>> value) => new AsyncFlow<T>(value);
        public static implicit operator AsyncFlow<T>(Task<Fallible<T>?> value) => AsyncFlowExtensions.LiftFlow<T>(value);

        public static implicit operator Task<CancellableFallible<T>>(AsyncFlow<T> value) => value.value;
        public TaskAwaiter<CancellableFallible<T>> GetAwaiter() => value.GetAwaiter();


        /// <summary>
        /// Cancelled and Failed results both collapse to default(T), for example 0 for int, so they
        /// cannot be told apart from a real default value.
        /// </summary>
        public async Task<T> OrDefault() => (await value) is Success<T> ok ? ok.Value : default(T);

        /// <summary>
        /// Four-way match where a Failed whose code is ErrorCode.SerialDetached goes to
        /// disconnected instead of error, so the error handler never sees that code.
        /// </summary>
        public AsyncFlow<TOut> Select<TOut>(Func<T, AsyncFlow<TOut>> ok, Func<string, ErrorCode?, AsyncFlow<TOut>> error, Func<AsyncFlow<TOut>> canceled, Func<AsyncFlow<TOut>> disconnected)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) => await fallible switch
            {
                null => throw new ArgumentOutOfRangeException(nameof(fallible)),
                Cancelled<T> c => await canceled(),
                Failed<T> f => await (f.Code == ErrorCode.SerialDetached ? disconnected() : error(f.Error, f.Code)),
                Success<T> ok_ => await ok(ok_.Value)
            };

            return Match(this);
        } 

        /// <summary>
        /// Same routing as the four-handler flow version, but the handlers return plain tasks and
        /// the result is a Task&lt;TOut&gt; rather than a flow.
        /// </summary>
        public Task<TOut> Select<TOut>(Func<T, Task<TOut>> ok, Func<string, ErrorCode?, Task<TOut>> error, Func<Task<TOut>> canceled, Func<Task<TOut>> disconnected)
        {
            async Task<TOut> Match(AsyncFlow<T> fallible) => await fallible switch
            {
                null => throw new ArgumentOutOfRangeException(nameof(fallible)),
                Cancelled<T> c => await canceled(),
                Failed<T> f => await (f.Code == ErrorCode.SerialDetached ? disconnected() : error(f.Error, f.Code)),
                Success<T> ok_ => await ok(ok_.Value)
            };

            return Match(this);
        }

        /// <summary>
        /// Two-handler form: a Cancelled is not given to the caller but passed on through
        /// Cast&lt;TOut&gt;, and SerialDetached failures reach error like any other code.
        /// </summary>
        public AsyncFlow<TOut> Select<TOut>(Func<T, AsyncFlow<TOut>> ok, Func<string, ErrorCode?, AsyncFlow<TOut>> error)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) => await fallible switch
            {
                Cancelled<T> c => c.Cast<TOut>(),
                Failed<T> f => await error(f.Error, f.Code),
                Success<T> ok_ => await ok(ok_.Value),
                null => throw new ArgumentOutOfRangeException()
            };

            return Match(this);
        }

        [Obsolete]
        public AsyncFlow<TOut> Select<TOut>(Func<T, Task<CancellableFallible<TOut>>> ok, Func<string, ErrorCode?, Task<CancellableFallible<TOut>>> error)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> f) => await f switch
            {
                Cancelled<T> c => c.Cast<TOut>(),
                Failed<T> err => await error(err.Error, err.Code),
                Success<T> ok_ => await ok(ok_.Value),
                null => throw new ArgumentOutOfRangeException()
            };

            return Match(this);
        }

        /// <summary>
        /// Plain map: selector runs only on success, while Failed and Cancelled are passed on
        /// through Cast&lt;TOut&gt; without calling it.
        /// </summary>
        public AsyncFlow<TOut> Select<TOut>(Func<T, TOut> selector)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) => await fallible switch
            {
                Cancelled<T> c => c.Cast<TOut>(),
                Failed<T> c => c.Cast<TOut>(),
                Success<T> ok => selector(ok.Value),
                null => throw new ArgumentOutOfRangeException()
            };

            return Match(this);
        }


        public AsyncFlow<TOut> Select<TOut>(Func<T, CancellableFallible<TOut>> selector)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) =>
                await fallible switch
                {
                    Cancelled<T> c => c.Cast<TOut>(),
                    Failed<T> c => c.Cast<TOut>(),
                    Success<T> ok => selector(ok.Value),
                    null => throw new ArgumentOutOfRangeException()
                };

            return Match(this);
        }

        public AsyncFlow<TOut> Select<TOut>(Func<T, Fallible<TOut>> selector)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) =>
                await fallible switch
                {
                    Cancelled<T> c => c.Cast<TOut>(),
                    Failed<T> c => c.Cast<TOut>(),
                    Success<T> ok => new Fallible<TOut>?(selector(ok.Value)),
                    null => throw new ArgumentOutOfRangeException()
                };

            return Match(this);
        }


        /// <summary>
        /// Bind: the selector's flow is awaited, so its own failure or cancellation becomes the
        /// result.
        /// </summary>
        public AsyncFlow<TOut> Select<TOut>(Func<T, AsyncFlow<TOut>> selector)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) =>
                await fallible switch
                {
                    Cancelled<T> c => c.Cast<TOut>(),
                    Failed<T> c => c.Cast<TOut>(),
                    Success<T> ok => await selector(ok.Value),
                    null => throw new ArgumentOutOfRangeException()
                };

            return Match(this);
        }

        /// <summary>
        /// Lets a query such as from x in a from y in f(x) select g(x, y) compile: inner runs only
        /// after this flow succeeds, and outer combines both values. A failure or cancellation at
        /// either stage ends the chain.
        /// </summary>
        public AsyncFlow<TOut> SelectMany<TMid, TOut>(Func<T, AsyncFlow<TMid>> inner, Func<T, TMid, TOut> outer)
        {
            async Task<CancellableFallible<TOut>> Match(AsyncFlow<T> fallible) =>
                await fallible switch
                {
                    Cancelled<T> c => c.Cast<TOut>(),
                    Failed<T> c => c.Cast<TOut>(),
                    Success<T> t =>
                        await inner(t.Value) switch 
                        {
                            Cancelled<TMid> c => c.Cast<TOut>(),
                            Failed<TMid> c => c.Cast<TOut>(),
                            Success<TMid> m => outer(t.Value, m.Value),
                            null => throw new ArgumentOutOfRangeException() 
                        },
                    null => throw new ArgumentOutOfRangeException()
                };

            return Match(this);
        }

        /// <summary>
        /// The token returned by filter is read once, right after success; if cancellation is
        /// already requested the result becomes Cancelled. A later cancellation has no effect.
        /// </summary>
        public AsyncFlow<T> Where(Func<T, CancellationToken> filter)
        {
            async Task<CancellableFallible<T>> Match(AsyncFlow<T> flow)
            {
                // Awaited into a local so that non-success cases can return the same instance
                // unchanged.
                var fallible = await flow;
                return fallible switch
                {
                    Success<T> ok =>
                        filter(ok.Value).IsCancellationRequested ? Cancelled<T>.Init() : fallible,

                    _ => fallible
                };
            }

            return Match(this);
        }

        /// <summary>
        /// When filter returns false, the success is replaced by a result built from the message
        /// "Filter not matched!" through an implicit conversion.
        /// </summary>
        public AsyncFlow<T> Where(Func<T, bool> filter)
        {
            async Task<CancellableFallible<T>> Match(AsyncFlow<T> flow)
            {
                var fallible = await flow;
                return fallible switch
                {
                    Success<T> ok =>
                        !filter(ok.Value) ? "Filter not matched!" : fallible,

                    _ => fallible
                };
            }

            return Match(this);
        }

        /// <summary>
        /// Runs the action's flow for its effect and keeps the original value; if that flow fails
        /// or is cancelled, its outcome replaces the result.
        /// </summary>
        public AsyncFlow<T> Where<TI>(Func<T, AsyncFlow<TI>> action) => this.SelectMany<TI,T>(action, (x, y) => x);

        /// <summary>
        /// Runs action only on success and passes the value on unchanged, so a Unit-returning step
        /// can appear as a where clause.
        /// </summary>
        public AsyncFlow<T> Where(Func<T, Unit> action) => this.Select(x => { action(x); return x; });
    }
}
