using VALLATIA.Portable.Model.Message.Crack;

namespace VALLATIA.Portable.Model.Message
{
	/// <summary>
	/// The requests that carry no payload.
	/// </summary>
	public static class EmptyMessage
	{
		/// <summary>
		/// Asks for the serial number and hardware id.
		/// </summary>
		public static readonly EmptyMessage<HC> PC = new EmptyMessage<HC>(MessageType.PC);

		/// <summary>
		/// Asks for the device type and firmware version.
		/// </summary>
		public static readonly EmptyMessage<HT> PT = new EmptyMessage<HT>(MessageType.PT);

		/// <summary>
		/// Asks for the battery state.
		/// </summary>
		public static readonly EmptyMessage<HB> PB = new EmptyMessage<HB>(MessageType.PB);

		/// <summary>
		/// Asks for the data the server needs to make the write code.
		/// </summary>
		public static readonly EmptyMessage<H9> P6 = new EmptyMessage<H9>(MessageType.P6);
	}

	public sealed class EmptyMessage<T> : Message, IRoundtripMessage<T>
	{
		public EmptyMessage(MessageType type) : base(type, default(ByteEnumerable))
		{
		}
	}

	/// <summary>
	/// Answer to PC: the serial number and the hardware id, ASCII, separated by ';'.
	/// </summary>
	public sealed class HC : Message
	{
		public HC(string serial, string hardwareSerial) : base(MessageType.HC, Fields(serial, hardwareSerial))
		{
		}

		public HC(byte[] payload) : base(MessageType.HC, payload)
		{
		}

		public string Serial => Field(0);

		public string HardwareSerial => Field(1);
	}

	/// <summary>
	/// Answer to PT: the device type, as its server string, and the firmware version, ASCII,
	/// separated by ';'.
	/// </summary>
	public sealed class HT : Message
	{
		public HT(Serial.Connections.DeviceType deviceType, string version) : base(MessageType.HT, Fields(deviceType.ToServerString(), version))
		{
		}

		public HT(byte[] payload) : base(MessageType.HT, payload)
		{
		}

		/// <summary>
		/// Null when the type is not known.
		/// </summary>
		public Serial.Connections.DeviceType? DeviceType => Serial.Connections.DeviceType.FromServerString(Field(0));

		public string Version => Field(1);
	}

	/// <summary>
	/// Answer to PB: one byte, the <see cref="Model.BatteryState"/>.
	/// </summary>
	public sealed class HB : Message
	{
		public HB(BatteryState batteryState) : base(MessageType.HB, (byte)batteryState)
		{
		}

		public HB(byte[] payload) : base(MessageType.HB, payload)
		{
		}

		public BatteryState? BatteryState => Payload.Length > 0 ? (BatteryState)Payload[0] : (BatteryState?)null;
	}
}
