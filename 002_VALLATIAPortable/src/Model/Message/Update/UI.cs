using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALLATIA.Portable.Model.Message.Update
{
	/// <summary>
	/// Starts a file upload: the length, four bytes most significant first, then the name in
	/// ASCII. The tool acknowledges each upload frame with ACK.
	/// </summary>
	public sealed class UI : Message, IRoundtripMessage<ACK>
	{
		public UI(int length, string name) : base(MessageType.UI, new ByteEnumerable[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length, Encoding.ASCII.GetBytes(name) })
		{
		}

		public UI(byte[] payload) : base(MessageType.UI, payload)
		{
		}

		public int Length => (Payload[0] << 24) | (Payload[1] << 16) | (Payload[2] << 8) | Payload[3];

		public string Name => Encoding.ASCII.GetString(Payload, 4, Payload.Length - 4);
	}

	/// <summary>
	/// A piece of the file: its sequence number, from 1, then the bytes.
	/// </summary>
	public sealed class UD : Message, IRoundtripMessage<ACK>
	{
		public UD(byte counter, IEnumerable<byte> data) : base(MessageType.UD, new[] { counter, new ByteEnumerable(data) })
		{
		}

		public UD(byte[] payload) : base(MessageType.UD, payload)
		{
		}

		public byte Counter => Payload[0];

		public byte[] Data => Payload.Skip(1).ToArray();
	}

	/// <summary>
	/// The last piece of the file, as UD.
	/// </summary>
	public sealed class UE : Message, IRoundtripMessage<ACK>
	{
		public UE(byte counter, IEnumerable<byte> data) : base(MessageType.UE, new[] { counter, new ByteEnumerable(data) })
		{
		}

		public UE(byte[] payload) : base(MessageType.UE, payload)
		{
		}

		public byte Counter => Payload[0];

		public byte[] Data => Payload.Skip(1).ToArray();
	}

	/// <summary>
	/// Enables the tool's disk; answered with HK.
	/// </summary>
	public sealed class PK : Message, IRoundtripMessage<HK>
	{
		public static readonly PK EnableWrite = new PK(new byte[] { 1 });

		public PK(byte[] payload) : base(MessageType.PK, payload)
		{
		}
	}

	/// <summary>
	/// The outcome of enabling the disk.
	/// </summary>
	public sealed class HK : ResultMessage
	{
		public HK(byte[] payload) : base(MessageType.HK, payload)
		{
		}
	}
}
