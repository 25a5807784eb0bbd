namespace VALLATIA.Portable.Model.Message.Write
{
	/// <summary>
	/// Writes a key: its type byte, then its data; answered with H2.
	/// </summary>
	public sealed class P2 : Message, IRoundtripMessage<H2>
	{
		public P2(byte[] payload) : base(MessageType.P2, payload)
		{
		}
	}

	/// <summary>
	/// Writes the key the tool worked out locally from a P5; answered with H2.
	/// </summary>
	public sealed class PA : Message, IRoundtripMessage<H2>
	{
		public PA(byte[] payload) : base(MessageType.PA, payload)
		{
		}
	}

	/// <summary>
	/// Writes the key with the code the server made; answered with H2.
	/// </summary>
	public sealed class P9 : Message, IRoundtripMessage<H2>
	{
		public P9(byte[] payload) : base(MessageType.P9, payload)
		{
		}
	}

	/// <summary>
	/// The outcome of a write.
	/// </summary>
	public sealed class H2 : ResultMessage
	{
		public H2(byte[] payload) : base(MessageType.H2, payload)
		{
		}
	}
}
