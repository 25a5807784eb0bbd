/*
 * Keeps its own copy of a byte span and hands out clones and text renderings, so callers cannot
 * alter the stored bytes.
 */
using VALLATIA.Portable.Extensions;
using System;

namespace VALLATIA.Portable.Model.Message
{
	public struct EscapedData
	{
		private readonly byte[] value;

		public EscapedData(Span<byte> value)
		{
			this.value = value.ToArray();
		}

		public byte[] ToArray() => (byte[])value.Clone();
		public string ToHexStringNoColors() => value.ToHexStringNoColors();
		public string ToReadableString() => value.ToReadableString();
	}
}
