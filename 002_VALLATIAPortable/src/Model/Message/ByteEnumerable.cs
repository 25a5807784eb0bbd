/*
 * Wraps any byte sequence in a value type, so that single bytes, arrays, spans, jagged arrays and
 * arrays of wrappers convert implicitly into one enumerable stream, with nested inputs flattened
 * in order.
 */
using VALLATIA.Portable.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.Model.Message
{
    public struct ByteEnumerable : IEnumerable<byte>
    {
		#region Properties

		private readonly IEnumerable<byte> value;

		#endregion

		#region Initialization
		public ByteEnumerable(IEnumerable<byte> value)
		{
			this.value = value;
		}

		/// <summary>
		/// A span cannot be stored in a field, so its bytes are copied into a new array when the
		/// wrapper is built.
		/// </summary>
		private ByteEnumerable(Span<byte> value)
		{
			this.value = value.ToArray();
		}

		#endregion

		#region Type Conversions

		public static implicit operator ByteEnumerable(byte val) => new ByteEnumerable(val.Singleton());
		public static implicit operator ByteEnumerable(byte[] arr) => new ByteEnumerable(arr);
		public static implicit operator ByteEnumerable(Span<byte> arr) => new ByteEnumerable(arr);
		/// <summary>
		/// SelectMany is deferred, so the inner arrays are read only during enumeration, and later
		/// changes to them show through.
		/// </summary>
		public static implicit operator ByteEnumerable(byte[][] arr) => new ByteEnumerable(arr.SelectMany(b => b));
		public static implicit operator ByteEnumerable(ByteEnumerable[] arr) => new ByteEnumerable(arr.SelectMany(b => b));

		/// <summary>
		/// A default instance holds a null value and then enumerates as empty instead of throwing.
		/// </summary>
		public IEnumerator<byte> GetEnumerator() => (value?.GetEnumerator() ?? ((IEnumerable<byte>)new byte[] { }).GetEnumerator());

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		#endregion
	}
}
