using System;
using JetBrains.Annotations;
using VALLATIA.PC.SerialDomains.Cross;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.PC.SerialDomains.Cross
{
    /// <summary>
    /// <see cref="Fallible{T}"/> extensions.
    /// </summary>
    internal static class FallibleExtensions
    {
        /// <summary>
        /// Transform a <see cref="Fallible{T}"/> to <see cref="CrossDomainFallible{T}"/>.
        /// </summary>
        /// <typeparam name="T">Result type.</typeparam>
        /// <param name="input">The <see cref="Fallible{T}"/> input.</param>
        /// <returns>The built <see cref="CrossDomainFallible{T}"/>.</returns>
        internal static CrossDomainFallible<T> CrossDomain<T>([NotNull] this CancellableFallible<T> input)
        {
            switch (input)
            {
                // A cancellation is encoded as a failure with a null message and no code; because
                // CrossDomain then sees both as null, it reads back as a success with default(T).
                case Cancelled<T> cancelled: return new CrossDomainFallible<T>(null);
                case Failed<T> failed: return new CrossDomainFallible<T>(failed.Error, failed.Code);
                case Success<T> success: return new CrossDomainFallible<T>((T) success);
                default: throw new ArgumentOutOfRangeException(nameof(input), input, "Unexpected");
            }
        }
    }
}
