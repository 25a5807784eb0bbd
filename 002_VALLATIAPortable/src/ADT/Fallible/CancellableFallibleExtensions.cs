using System;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.ADT.Fallible
{
    /// <summary>
    /// Chaining and reading of <see cref="CancellableFallible{T}"/>: only a success runs the next
    /// step; failures and cancellations pass on unchanged.
    /// </summary>
    public static class CancellableFallibleExtensions
    {
        public static CancellableFallible<TOut> SelectMany<T, TOut>(this CancellableFallible<T> input, Func<T, CancellableFallible<TOut>> inner) =>
            input is Success<T> ok ? inner(ok.Value) : ((NonSuccess<T>)input).Cast<TOut>();

        public static CancellableFallible<TOut> SelectMany<T, TMid, TOut>(this CancellableFallible<T> input, Func<T, CancellableFallible<TMid>> inner, Func<T, TMid, TOut> outer) =>
            input.SelectMany(t => inner(t).Select(mid => outer(t, mid)));

        /// <summary>
        /// Error handler first, then the success handler; a cancellation reaches the error handler
        /// with the message "Cancelled" and no code.
        /// </summary>
        public static TOut Case<T, TOut>(this CancellableFallible<T> input, Func<string, ErrorCode?, TOut> onError, Func<T, TOut> onSuccess) =>
            input switch
            {
                Success<T> ok => onSuccess(ok.Value),
                Failed<T> failed => onError(failed.Error, failed.Code),
                _ => onError("Cancelled", null)
            };

        /// <summary>
        /// Failure and cancellation both yield default(T).
        /// </summary>
        public static T OrDefault<T>(this CancellableFallible<T> input) => input is Success<T> ok ? ok.Value : default(T);
    }
}
