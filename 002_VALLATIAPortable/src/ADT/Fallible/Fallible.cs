using System;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.ADT.Fallible
{
    /// <summary>
    /// A value or an error message with its code, without cancellation. It converts to
    /// <see cref="CancellableFallible{T}"/> where the two meet.
    /// </summary>
    public struct Fallible<T>
    {
        private readonly T value;

        public Fallible(T value)
        {
            this.value = value;
            Error = null;
            Code = null;
            IsSuccess = true;
        }

        public Fallible(string error, ErrorCode? code = null)
        {
            value = default(T);
            Error = error;
            Code = code;
            IsSuccess = false;
        }

        public bool IsSuccess { get; }

        public string Error { get; }

        public ErrorCode? Code { get; }

        public static implicit operator Fallible<T>(T value) => new Fallible<T>(value);

        public static implicit operator Fallible<T>(string error) => new Fallible<T>(error);

        public static implicit operator Fallible<T>(ErrorCode code) => new Fallible<T>(null, code);

        public static implicit operator CancellableFallible<T>(Fallible<T>? fallible) =>
            fallible == null ? new Failed<T>(null)
            : fallible.Value.IsSuccess ? (CancellableFallible<T>)new Success<T>(fallible.Value.value)
            : new Failed<T>(fallible.Value.Error, fallible.Value.Code);

        /// <summary>
        /// Error handler first, then the success handler.
        /// </summary>
        public TOut Case<TOut>(Func<string, ErrorCode?, TOut> onError, Func<T, TOut> onSuccess) =>
            IsSuccess ? onSuccess(value) : onError(Error, Code);

        public Fallible<TOut> Fmap<TOut>(Func<T, TOut> selector) =>
            IsSuccess ? new Fallible<TOut>(selector(value)) : new Fallible<TOut>(Error, Code);

        public Fallible<TOut> Select<TOut>(Func<T, TOut> selector) => Fmap(selector);

        /// <summary>
        /// A selector that may fail itself: its failure ends the chain.
        /// </summary>
        public Fallible<TOut> Select<TOut>(Func<T, Fallible<TOut>> selector) => IsSuccess ? selector(value) : new Fallible<TOut>(Error, Code);

        public Fallible<TOut> SelectMany<TMid, TOut>(Func<T, Fallible<TMid>> inner, Func<T, TMid, TOut> outer)
        {
            if (!IsSuccess)
                return new Fallible<TOut>(Error, Code);
            var t = value;
            return inner(t).Fmap(m => outer(t, m));
        }

        public Fallible<T> Where(Func<T, bool> filter) =>
            !IsSuccess || filter(value) ? this : new Fallible<T>("Filter not matched!");

        public T OrDefault() => IsSuccess ? value : default(T);

        public Fallible<Unit> Discard() => Fmap(_ => Unit.Instance);

        public override string ToString() => IsSuccess ? $"Success({value})" : $"Failed({Code}: {Error})";
    }

    public static class FallibleExtensions
    {
        public static Fallible<T> Success<T>(this T value) => new Fallible<T>(value);

        public static Fallible<T> Failure<T>(this string error, ErrorCode? code = null) => new Fallible<T>(error, code);

        public static Fallible<string> Failure(this string error) => new Fallible<string>(error);
    }
}
