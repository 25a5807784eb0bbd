using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Keys;

namespace VALLATIA.Portable.Model.Message
{
	/// <summary>
	/// A frame: STX, the two ASCII letters of its type, the payload, one checksum byte (the XOR of
	/// the type letters and the payload) and ETX. Between STX and ETX each 0x02, 0x03 and 0x10 is
	/// sent as DLE followed by the byte XOR 0x20, so no STX or ETX shows inside a frame: the
	/// readers stop at the first ETX.
	/// </summary>
	public abstract class Message : IMessage
	{
		public const byte STX = 0x02;
		public const byte ETX = 0x03;
		public const byte DLE = 0x10;

		protected Message(MessageType type, ByteEnumerable payload)
		{
			Type = type;
			Payload = payload.ToArray();
			var name = type.ToString();
			var body = Join((byte)name[0], (byte)name[1], Payload);
			var checksum = Checksum(body);
			RawUnescaped = Join(STX, body, checksum, ETX);
			RawEscaped = Join(STX, Escape(Join(body, checksum)).ToArray(), ETX).IsEscaped();
		}

		/// <summary>
		/// A message sent as these bytes alone, outside any frame.
		/// </summary>
		protected Message(MessageType type, byte[] raw, bool unframed)
		{
			Type = type;
			Payload = new byte[0];
			RawUnescaped = raw;
			RawEscaped = raw.IsEscaped();
		}

		/// <summary>
		/// The bytes between the type letters and the checksum.
		/// </summary>
		public byte[] Payload { get; }

		public EscapedData RawEscaped { get; }

		public byte[] RawUnescaped { get; }

		public MessageType? Type { get; }

		public static byte Checksum(IEnumerable<byte> body) => body.Aggregate((byte)0, (sum, b) => (byte)(sum ^ b));

		public static IEnumerable<byte> Escape(IEnumerable<byte> bytes) =>
			bytes.SelectMany(b => b == STX || b == ETX || b == DLE ? new[] { DLE, (byte)(b ^ 0x20) } : new[] { b });

		public override string ToString() => $"{Type}({Payload.ToHexStringNoColors()})";

		/// <summary>
		/// The payload read as ASCII fields separated by ';'; null past the last field.
		/// </summary>
		protected string Field(int index) => Encoding.ASCII.GetString(Payload).Split(';').ElementAtOrDefault(index);

		protected static byte[] Join(params ByteEnumerable[] parts) => ((ByteEnumerable)parts).ToArray();

		protected static byte[] Fields(params string[] fields) => Encoding.ASCII.GetBytes(string.Join(";", fields));
	}

	/// <summary>
	/// A reply whose first payload byte tells the outcome, as a <see cref="KeyValidity"/>: only
	/// <see cref="KeyValidity.Valid"/> is a success.
	/// </summary>
	public abstract class ResultMessage : Message, IResultMessage
	{
		protected ResultMessage(MessageType type, ByteEnumerable payload) : base(type, payload)
		{
		}

		public KeyValidity? Validity => Payload.Length > 0 ? (KeyValidity)Payload[0] : (KeyValidity?)null;

		public CancellableFallible<Unit> Result
		{
			get
			{
				switch (Validity)
				{
					case KeyValidity.Valid:
						return Unit.Instance;
					case KeyValidity.MissingKey:
						return new Failed<Unit>($"{Type}: {Validity}", ErrorCode.SerialMissingKey);
					case KeyValidity.InvalidOrIncompleteSniffData:
						return new Failed<Unit>($"{Type}: {Validity}", ErrorCode.SerialIncompleteSniffData);
					default:
						return new Failed<Unit>($"{Type}: {Validity}", ErrorCode.ProtocolError);
				}
			}
		}
	}
}
