using System;
using System.IO;
using System.IO.Ports;
using Android.Hardware.Usb;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.DroidLibrary.Serial
{
	/// <summary>
	/// The serial line of a USB device, reached through the port its device name gives; opened on
	/// first use. Besides the framed messages of <see cref="BufferedConnection"/> it passes raw
	/// bytes, as the OBD relay does.
	/// </summary>
	public sealed class UsbSerialConnection : BufferedConnection
	{
		private const int RawPollMs = 500;
		private readonly SerialPort port;
		private volatile bool closed;

		public UsbSerialConnection(UsbDevice device)
		{
			Device = device ?? throw new ArgumentNullException(nameof(device));
			port = new SerialPort(device.DeviceName);
		}

		public UsbDevice Device { get; }

		public override string Port => port.PortName;

		protected override bool IsOpen => port.IsOpen;

		public override CancellableFallible<Unit> Close()
		{
			closed = true;
			try
			{
				port.Close();
				return Unit.Default;
			}
			catch (IOException exception)
			{
				Logger.E(exception);
				return ErrorCode.CannotCloseDevice;
			}
		}

		/// <summary>
		/// Waits for bytes and reads those there are; -1 once the connection is closed, which it
		/// checks every <see cref="RawPollMs"/>.
		/// </summary>
		public int RawRead(byte[] buffer, int offset, int count)
		{
			try
			{
				while (!closed && CheckOpen() is Success<Unit>)
				{
					try
					{
						port.ReadTimeout = RawPollMs;
						return port.BaseStream.Read(buffer, offset, count);
					}
					catch (TimeoutException)
					{
					}
				}
				return -1;
			}
			catch (Exception) when (closed)
			{
				return -1;
			}
		}

		/// <summary>
		/// Writes the bytes and returns their count; 0 once the connection is closed.
		/// </summary>
		public int RawWrite(byte[] buffer, int offset, int count)
		{
			try
			{
				if (closed || !(CheckOpen() is Success<Unit>))
					return 0;
				port.WriteTimeout = SerialPort.InfiniteTimeout;
				port.BaseStream.Write(buffer, offset, count);
				return count;
			}
			catch (Exception) when (closed)
			{
				return 0;
			}
		}

		public override string ToString() => "USB: " + Port;

		protected override CancellableFallible<Unit> Open()
		{
			try
			{
				port.Open();
				return Unit.Default;
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
			{
				Logger.E(exception);
				return ErrorCode.CannotOpenDevice;
			}
		}

		protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout)
		{
			port.ReadTimeout = timeout;
			return port.BaseStream.Read(buffer, offset, count);
		}

		protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout)
		{
			port.WriteTimeout = timeout;
			port.BaseStream.Write(buffer, offset, count);
			return Unit.Default;
		}
	}
}
