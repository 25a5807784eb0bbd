namespace VALLATIA.DroidLibrary.Serial
{
	/// <summary>
	/// An OBD device on USB. One attached here has the connection the relay passes its bytes
	/// through; one the USB listener service connects itself has none.
	/// </summary>
	public sealed class OBDDevice
	{
		public OBDDevice(string id, string serial, UsbSerialConnection connection = null)
		{
			Id = id;
			Serial = serial;
			Connection = connection;
		}

		/// <summary>
		/// The device's USB name, or the listener's serial id.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// The serial the server gives the device; null when not known.
		/// </summary>
		public string Serial { get; }

		public UsbSerialConnection Connection { get; }

		/// <summary>
		/// The device is gone: its connection is closed.
		/// </summary>
		public void Detached() => Connection?.Close();

		public override string ToString() => $"OBD {Id} {Serial}";
	}
}
