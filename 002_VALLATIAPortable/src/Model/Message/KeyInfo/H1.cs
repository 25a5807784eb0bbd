using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message.Write;

namespace VALLATIA.Portable.Model.Message.KeyInfo
{
	/// <summary>
	/// Reads the key on the tool, with the given antenna; answered with H1.
	/// </summary>
	public sealed class P1 : Message, IRoundtripMessage<H1>
	{
		public P1(AntennaType antenna) : base(MessageType.P1, (byte)antenna)
		{
		}

		public P1(byte[] payload) : base(MessageType.P1, payload)
		{
		}
	}

	/// <summary>
	/// The key read: its <see cref="KeyType"/> byte, then its data.
	/// </summary>
	public sealed class H1 : Message
	{
		public H1(KeyType keyType, ByteEnumerable data) : base(MessageType.H1, new[] { (byte)keyType, data })
		{
		}

		public H1(byte[] payload) : base(MessageType.H1, payload)
		{
		}

		public KeyType KeyType => Payload.Length > 0 ? (KeyType)Payload[0] : KeyType.Invalid;

		/// <summary>
		/// Writes this key, type and data, onto the key on the tool.
		/// </summary>
		public IRoundtripMessage<H2> GenerateP2() => new P2(Payload);
	}
}
