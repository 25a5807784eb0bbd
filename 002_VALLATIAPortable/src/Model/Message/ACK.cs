namespace VALLATIA.Portable.Model.Message
{
	/// <summary>
	/// The lone byte 0x06 that acknowledges a request, outside any frame.
	/// </summary>
	public sealed class ACK : Message
	{
		public const byte Byte = 0x06;

		public static readonly ACK Instance = new ACK();

		private ACK() : base(MessageType.AC, new[] { Byte }, true)
		{
		}
	}

	/// <summary>
	/// The refusal of a request; its one payload byte is the reason, as a character.
	/// </summary>
	public sealed class Nack : Message
	{
		public Nack(char reason) : base(MessageType.NA, (byte)reason)
		{
		}

		public Nack(byte[] payload) : base(MessageType.NA, payload)
		{
		}

		public char Reason => Payload.Length > 0 ? (char)Payload[0] : '?';
	}
}
