/*
 * Writes a message's escaped raw bytes straight to the port's underlying stream in one call.
 */
using System.IO.Ports;
using VALLATIA.Portable.Model.Message;

namespace VALLATIA.PC {
	public static class SerialPortExtensions {
		public static void Write(this SerialPort port, IMessage message) {
			var bytes = message.RawEscaped.ToArray();
			port.BaseStream.Write(bytes, 0, bytes.Length);
		}
	}
}
