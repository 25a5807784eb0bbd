/*
 * Supplies one shared sequence per T that has no items: MoveNextAsync always completes at once
 * with false, and reading Current throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions.Async
{
    public sealed class EmptyAsyncEnumerable<T> : IAsyncEnumerable<T>
    {
        public static readonly IAsyncEnumerable<T> Instance = new EmptyAsyncEnumerable<T>();

        /// <summary>
        /// A private constructor keeps Instance the only object of this type for each T.
        /// </summary>
        private EmptyAsyncEnumerable()
        {
        }

        public IAsyncEnumerator<T> GetEnumerator()
        {
            return new Enumerator();
        }

        private sealed class Enumerator : IAsyncEnumerator<T>
        {
            public T Current => throw new InvalidOperationException();

            public Task<bool> MoveNextAsync()
            {
                return Task.FromResult(false);
            }
        }
    }
}
