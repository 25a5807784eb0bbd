using System;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.ADT.Fallible
{
    /// <summary>
    /// The outcome of an operation that may succeed (<see cref="Success{T}"/>), fail
    /// (<see cref="Failed{T}"/>) or be cancelled (<see cref="Cancelled{T}"/>). Callers match it
    /// with type patterns.
    /// </summary>
    public abstract class CancellableFallible<T>
    {
        public static implicit operator CancellableFallible<T>(T value) => new Success<T>(value);

        /// <summary>
        /// A bare message becomes a failure without a code.
        /// </summary>
        public static implicit operator CancellableFallible<T>(string error) => new Failed<T>(error, null);

        public static implicit operator CancellableFallible<T>(ErrorCode code) => new Failed<T>(null, code);

        /// <summary>
        /// Only a success runs the selector; failures and cancellations keep their origin.
        /// </summary>
        public CancellableFallible<TOut> Select<TOut>(Func<T, TOut> selector) =>
            this is Success<T> ok ? new Success<TOut>(selector(ok.Value)) : ((NonSuccess<T>)this).Cast<TOut>();
    }
}
