/*
 * Passes enumeration straight through to the wrapped sequence, adding a description returned by
 * ToString, which interpolated log messages show.
 */
using System.Collections.Generic;

namespace VALLATIA.Portable.Extensions.Async
{
    public sealed class NamedAsyncEnumerable<T>: IAsyncEnumerable<T>
    {
        public NamedAsyncEnumerable(IAsyncEnumerable<T> input, string description)
        {
            this.input = input;
            this.description = description;
        }

        public IAsyncEnumerator<T> GetEnumerator()
        {
            return input.GetEnumerator();
        }

        public override string ToString() {
            return description;
        }

        readonly string description;
        readonly IAsyncEnumerable<T> input;
    }
}
