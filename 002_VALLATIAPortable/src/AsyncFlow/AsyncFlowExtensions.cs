using System;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.Portable.AsyncFlow
{
    /// <summary>
    /// Lifts plain values, fallibles and tasks of them into an <see cref="AsyncFlow{T}"/>.
    /// </summary>
    public static class AsyncFlowExtensions
    {
        public static AsyncFlow<T> LiftFlow<T>(this T value) => LiftFlow<T>(new Success<T>(value));

        public static AsyncFlow<T> LiftFlow<T>(this Fallible<T>? value) => LiftFlow<T>((CancellableFallible<T>)value);

        public static AsyncFlow<T> LiftFlow<T>(this Fallible<T> value) => LiftFlow<T>((CancellableFallible<T>)value);

        public static AsyncFlow<T> LiftFlow<T>(this CancellableFallible<T> value) => Task.FromResult(value);

        public static AsyncFlow<T> LiftFlow<T>(this Task<CancellableFallible<T>> value) => value;

        public static AsyncFlow<T> LiftFlow<T>(this Task<Fallible<T>> value) => Lift(value);

        public static AsyncFlow<T> LiftFlow<T>(this Task<Fallible<T>?> value) => Lift(value);

        public static AsyncFlow<T> LiftFlow<T>(this Task<T> value) => LiftValue(value);

        /// <summary>
        /// A task without a result becomes a flow of <see cref="Unit"/> that ends with it.
        /// </summary>
        public static AsyncFlow<Unit> LiftFlow(this Task value) => LiftUnit(value);

        /// <summary>
        /// Runs the code for its effect; its <see cref="Unit"/> result keeps a flow's value
        /// where it is used as a filter.
        /// </summary>
        public static Unit InjectCode(Action code)
        {
            code();
            return Unit.Instance;
        }

        private static async Task<CancellableFallible<T>> Lift<T>(Task<Fallible<T>> value) => await value;

        private static async Task<CancellableFallible<T>> Lift<T>(Task<Fallible<T>?> value) => await value;

        private static async Task<CancellableFallible<T>> LiftValue<T>(Task<T> value) => new Success<T>(await value);

        private static async Task<CancellableFallible<Unit>> LiftUnit(Task value)
        {
            await value;
            return new Success<Unit>(Unit.Instance);
        }
    }
}
