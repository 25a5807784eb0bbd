using VALLATIA.Portable.Model.Message.Write;

namespace VALLATIA.Portable.Model.Message.Crack
{
	/// <summary>
	/// The server's data for checking the original key; answered with H5.
	/// </summary>
	public sealed class P5 : Message, IP5
	{
		public P5(byte[] payload) : base(MessageType.P5, payload)
		{
		}

		public IRoundtripMessage<H2> GeneratePA() => new PA(Payload);
	}

	/// <summary>
	/// As P5, for a key the tool writes without waiting for the original.
	/// </summary>
	public sealed class PW : Message, IP5
	{
		public PW(byte[] payload) : base(MessageType.PW, payload)
		{
		}

		public IRoundtripMessage<H2> GeneratePA() => new PA(Payload);
	}

	/// <summary>
	/// The outcome of a check, maybe followed by data to keep.
	/// </summary>
	public sealed class H5 : ResultMessage
	{
		public H5(byte[] payload) : base(MessageType.H5, payload)
		{
		}

		public bool ContainsAdditional => Payload.Length > 1;
	}

	/// <summary>
	/// The outcome, then the data the server needs to make the write code.
	/// </summary>
	public sealed class H9 : ResultMessage
	{
		public H9(byte[] payload) : base(MessageType.H9, payload)
		{
		}
	}

	/// <summary>
	/// Progress of a crack the tool runs; sent while the request is still being worked on.
	/// </summary>
	public sealed class P4 : Message
	{
		public enum KeyCrackResult : byte
		{
			RequestAccepted = 0,
			Cracking = 1,
			SKeyFound = 2,
			SKeyNotFound = 3,
			Abort = 4,
			Busy = 5,
			ErrorReadingOriginal = 6,
			FPGAError = 7
		}

		public P4(byte[] payload) : base(MessageType.P4, payload)
		{
		}

		public KeyCrackResult CrackResult => (KeyCrackResult)Payload[0];
	}
}
