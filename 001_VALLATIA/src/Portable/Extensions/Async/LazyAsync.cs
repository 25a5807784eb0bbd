/*
 * Wraps a value, a synchronous factory or an async factory in an awaitable whose factory runs at
 * most once, on the first await. Every later await shares the same task. Implicit conversions let
 * any of the three forms be passed where a LazyAsync is expected.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions.Async
{
    public static class LazyAsync
    {
        public static LazyAsync<T> Create<T>(Func<Task<T>> value)
        {
            // Returns through the implicit conversion from Func<Task<T>>.
            return value;
        }
    }
    public sealed class LazyAsync<T>
    {
        readonly Lazy<Task<T>> value;

        public LazyAsync(T value) : this(() => Task.FromResult(value))
        {
        }

        /// <summary>
        /// The factory runs inside the Lazy, so if it throws, the exception surfaces when the value
        /// is first requested by an await.
        /// </summary>
        public LazyAsync(Func<T> factory) : this(() => Task.FromResult(factory()))
        {   
        }

        public LazyAsync(Func<Task<T>> factory)
        {
            // The default Lazy mode is thread-safe, so concurrent first awaits still start the
            // factory once.
            value = new Lazy<Task<T>>(factory);
        }

        /// <summary>
        /// Stays false until the first await starts the factory. After that it becomes true once
        /// the task ends, whether it succeeded or faulted.
        /// </summary>
        public bool Finished => value.IsValueCreated && value.Value.IsCompleted;

        public static implicit operator LazyAsync<T>(T value)
        {
            return new LazyAsync<T>(value);
        }

        public static implicit operator LazyAsync<T>(Func<T> value)
        {
            return new LazyAsync<T>(value);
        }

        public static implicit operator LazyAsync<T>(Func<Task<T>> value)
        {
            return new LazyAsync<T>(value);
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return value.Value.GetAwaiter();
        }
    }
}
