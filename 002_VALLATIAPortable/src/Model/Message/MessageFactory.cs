using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Update;
using VALLATIA.Portable.Model.Message.Write;

namespace VALLATIA.Portable.Model.Message
{
	/// <summary>
	/// Reads a frame as it came from the wire (see <see cref="Message"/>) into its typed message.
	/// </summary>
	public static class MessageFactory
	{
		private static readonly Dictionary<MessageType, Func<byte[], Message>> Parsers = new Dictionary<MessageType, Func<byte[], Message>>
		{
			[MessageType.NA] = p => new Nack(p),
			[MessageType.PC] = p => EmptyMessage.PC,
			[MessageType.HC] = p => new HC(p),
			[MessageType.PT] = p => EmptyMessage.PT,
			[MessageType.HT] = p => new HT(p),
			[MessageType.PB] = p => EmptyMessage.PB,
			[MessageType.HB] = p => new HB(p),
			[MessageType.P1] = p => new P1(p),
			[MessageType.H1] = p => new H1(p),
			[MessageType.P2] = p => new P2(p),
			[MessageType.H2] = p => new H2(p),
			[MessageType.P4] = p => new P4(p),
			[MessageType.P5] = p => new P5(p),
			[MessageType.PW] = p => new PW(p),
			[MessageType.H5] = p => new H5(p),
			[MessageType.P6] = p => EmptyMessage.P6,
			[MessageType.H9] = p => new H9(p),
			[MessageType.P9] = p => new P9(p),
			[MessageType.PA] = p => new PA(p),
			[MessageType.PK] = p => new PK(p),
			[MessageType.HK] = p => new HK(p),
			[MessageType.PL] = p => new PL(p),
			[MessageType.HL] = p => new HL(p),
			[MessageType.UI] = p => new Update.UI(p),
			[MessageType.UD] = p => new UD(p),
			[MessageType.UE] = p => new UE(p),
		};

		/// <summary>
		/// A lone ACK byte, or a frame; a frame that is cut, badly escaped, of an unknown type or
		/// with a wrong checksum fails with <see cref="ErrorCode.InvalidMessage"/>.
		/// </summary>
		public static CancellableFallible<Message> FromEscapedData(EscapedData data, bool log = true)
		{
			var result = Parse(data.ToArray());
			if (log && result is Failed<Message> failed)
			{
				Logger.D(LogTag.Serial, $"{failed.Error}: {data.ToReadableString()}");
			}
			return result;
		}

		private static CancellableFallible<Message> Parse(byte[] bytes)
		{
			if (bytes.Length == 1 && bytes[0] == ACK.Byte)
			{
				return ACK.Instance;
			}
			if (bytes.Length < 2 || bytes[0] != Message.STX || bytes[bytes.Length - 1] != Message.ETX)
			{
				return new Failed<Message>("Not a frame", ErrorCode.InvalidMessage);
			}
			var body = new List<byte>();
			for (var i = 1; i < bytes.Length - 1; i++)
			{
				var b = bytes[i];
				if (b == Message.DLE && i + 1 < bytes.Length - 1)
				{
					b = (byte)(bytes[++i] ^ 0x20);
				}
				else if (b == Message.DLE || b == Message.STX || b == Message.ETX)
				{
					return new Failed<Message>("Unescaped control byte", ErrorCode.InvalidMessage);
				}
				body.Add(b);
			}
			if (body.Count < 3)
			{
				return new Failed<Message>("Frame too short", ErrorCode.InvalidMessage);
			}
			var checksum = body[body.Count - 1];
			body.RemoveAt(body.Count - 1);
			if (Message.Checksum(body) != checksum)
			{
				return new Failed<Message>("Checksum mismatch", ErrorCode.InvalidMessage);
			}
			var name = new string(new[] { (char)body[0], (char)body[1] });
			if (!Enum.TryParse(name, out MessageType type) || !Parsers.TryGetValue(type, out var parse))
			{
				return new Failed<Message>($"Unknown message type {name}", ErrorCode.InvalidMessage);
			}
			return parse(body.Skip(2).ToArray());
		}
	}

	public static class MessageExtensions
	{
		/// <summary>
		/// Marks bytes read from the wire as escaped frame data.
		/// </summary>
		public static EscapedData IsEscaped(this byte[] data) => new EscapedData(data);

		/// <summary>
		/// A Nack gives <see cref="ErrorCode.Nack"/>; any other message not of type T fails with
		/// the given code.
		/// </summary>
		public static CancellableFallible<T> SelectTyped<T>(this IMessage read, ErrorCode error = ErrorCode.ProtocolError)
			where T : class
		{
			if (read is Nack)
				return ErrorCode.Nack;
			if (read is T typed)
				return typed;
			return new Failed<T>($"Received {read} instead of {typeof(T).Name} message", error);
		}
	}
}
