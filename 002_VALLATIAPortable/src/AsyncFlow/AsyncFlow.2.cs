using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Either;

namespace VALLATIA.Portable
{
    /// <summary>
    /// Awaitable wrapper around one pending outcome that is either an error of type
    /// <typeparamref name="TErr"/> (the left) or a value (the right). Only a right runs the
    /// selectors; a left passes through them unchanged.
    /// </summary>
    public struct AsyncFlow<TErr, T>
    {
        readonly Task<Either<TErr, T>> value;

        AsyncFlow(Task<Either<TErr, T>> value) => this.value = value;

        public static implicit operator AsyncFlow<TErr, T>(Task<Either<TErr, T>> value) => new AsyncFlow<TErr, T>(value);

        public TaskAwaiter<Either<TErr, T>> GetAwaiter() => value.GetAwaiter();

        public AsyncFlow<TErr, TOut> Select<TOut>(Func<T, TOut> selector)
        {
            async Task<Either<TErr, TOut>> Match(AsyncFlow<TErr, T> flow) => await flow switch
            {
                Either<TErr, T>.Right ok => new Either<TErr, TOut>.Right(selector(ok.Value)),
                Either<TErr, T>.Left error => new Either<TErr, TOut>.Left(error.Value),
                _ => throw new ArgumentOutOfRangeException(nameof(flow))
            };

            return Match(this);
        }

        public AsyncFlow<TErr, TOut> Select<TOut>(Func<T, Task<TOut>> selector)
        {
            async Task<Either<TErr, TOut>> Match(AsyncFlow<TErr, T> flow) => await flow switch
            {
                Either<TErr, T>.Right ok => new Either<TErr, TOut>.Right(await selector(ok.Value)),
                Either<TErr, T>.Left error => new Either<TErr, TOut>.Left(error.Value),
                _ => throw new ArgumentOutOfRangeException(nameof(flow))
            };

            return Match(this);
        }

        /// <summary>
        /// Query-syntax support: inner runs only on a right, and outer receives both values. A
        /// left from either stage ends the chain with that error.
        /// </summary>
        public AsyncFlow<TErr, TOut> SelectMany<TMid, TOut>(Func<T, AsyncFlow<TErr, TMid>> inner, Func<T, TMid, TOut> outer)
        {
            async Task<Either<TErr, TOut>> Match(AsyncFlow<TErr, T> flow) => await flow switch
            {
                Either<TErr, T>.Right t => await inner(t.Value) switch
                {
                    Either<TErr, TMid>.Right m => new Either<TErr, TOut>.Right(outer(t.Value, m.Value)),
                    Either<TErr, TMid>.Left error => new Either<TErr, TOut>.Left(error.Value),
                    _ => throw new ArgumentOutOfRangeException(nameof(inner))
                },
                Either<TErr, T>.Left error => new Either<TErr, TOut>.Left(error.Value),
                _ => throw new ArgumentOutOfRangeException(nameof(flow))
            };

            return Match(this);
        }
    }
}
