using System;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;

namespace VALLATIA.PC.SerialDomains.Cross
{
    /// <summary>
    /// Cross-domain <see cref="Fallible{T}"/>.
    /// </summary>
    /// <typeparam name="T">Fallible value type.</typeparam>
    [Serializable]
    internal sealed class CrossDomainFallible<T>
    {
        /// <summary>
        /// Failure code.
        /// </summary>
        private readonly ErrorCode? code;

        /// <summary>
        /// Error message.
        /// </summary>
        private readonly string error;

        /// <summary>
        /// Result value.
        /// </summary>
        private readonly T value;

        /// <summary>
        /// Initialize a successful instance of <see cref="CrossDomainFallible{T}"/> class.
        /// </summary>
        /// <param name="value">Result value.</param>
        public CrossDomainFallible(T value)
        {
            this.value = value;
            error = null;
            code = null;
        }

        /// <summary>
        /// Initialize a failed instance of <see cref="CrossDomainFallible{T}"/> class.
        /// </summary>
        /// <param name="error">Error message.</param>
        /// <param name="code">Failure code.</param>
        public CrossDomainFallible(string error, ErrorCode? code = null)
        {
            value = default(T);
            this.error = error;
            this.code = code;
        }

        /// <summary>
        /// Returns the current fallible.
        /// </summary>
        /// <returns>
        ///   <see cref="Fallible{T}"/>.
        /// </returns>
        public CancellableFallible<T> CrossDomain()
        {
            // Success requires both code and error to be null; a failure built with a null error
            // and a null code therefore reads back as a success holding default(T).
            return code == null && error == null ? (CancellableFallible<T>) value : new Failed<T>(error, code);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // For a failure, value is default(T), so for value types such as int it prints "0",
            // and the text becomes "Error: 0. ...".
            var value = this.value?.ToString() ?? string.Empty;
            if (code == null && error == null) return value;
            var message = code.ToStringEnum();
            return !string.IsNullOrWhiteSpace(value) ? $"Error: {value}. {message}" : $"Error: {message}";
        }
    }
}
