// Stand-in for the Java library behind the 004 binding (it.branolio.cloningtool.lib, not present): its USB service as 003 uses it; no USB or socket.
//
// The host part plays the USB side through the listener started last:
//   USBListener.Current                 the started listener, null when none is
//   RaiseUsbConnected(device)           a tool is plugged in: UsbConnected carries its SerialID and a listener that,
//                                       handed the serial from the server, opens the tool's socket (SocketConnected)
//   RaiseUsbDisconnected(device)        the tool is unplugged: SocketDisconnected when its socket was open
// Start raises ServiceStarted, Stop raises ServiceStopped; UpdateNotification keeps the notification's text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IT.Branolio.Cloningtool.Lib
{
	public class USBListener {
		private readonly List<USBConnectedDevice> devices = new List<USBConnectedDevice> ();
		private readonly HashSet<USBConnectedDevice> sockets = new HashSet<USBConnectedDevice> ();

		/// <summary>
		/// Takes the APN raw resource, the notification icon and priority and a flag; the stand-in uses none of them.
		/// </summary>
		public USBListener (int p0, int p1, int p2, bool p3)
		{
		}

		public static USBListener Current { get; private set; }

		public string NotificationTitle { get; private set; }

		public string NotificationText { get; private set; }

		public event EventHandler<USBConnectedEventArgs> UsbConnected;
		public event EventHandler<SocketConnectedEventArgs> SocketConnected;
		public event EventHandler<SocketDisconnectedEventArgs> SocketDisconnected;
		public event EventHandler<ServiceStartedEventArgs> ServiceStarted;
		public event EventHandler<ServiceStoppedEventArgs> ServiceStopped;

		/// <summary>
		/// Starts the service (context, app name, a third string); it reports the devices already connected.
		/// </summary>
		public void Start (object p0, string p1, string p2)
		{
			Current = this;
			ServiceStarted?.Invoke (this, new ServiceStartedEventArgs (true, devices.ToList ()));
		}

		public void Stop (object p0)
		{
			if (Current == this)
				Current = null;
			devices.Clear ();
			sockets.Clear ();
			ServiceStopped?.Invoke (this, new ServiceStoppedEventArgs (true));
		}

		/// <summary>
		/// Title, text, two ints and whether it shows progress; only the texts are kept.
		/// </summary>
		public void UpdateNotification (string p0, string p1, int p2, int p3, bool p4)
		{
			NotificationTitle = p0;
			NotificationText = p1;
		}

		public void RaiseUsbConnected (USBConnectedDevice device)
		{
			devices.Add (device);
			UsbConnected?.Invoke (this, new USBConnectedEventArgs (device.SerialID, new SerialReceiver (this, device)));
		}

		public void RaiseUsbDisconnected (USBConnectedDevice device)
		{
			devices.Remove (device);
			if (sockets.Remove (device))
				SocketDisconnected?.Invoke (this, new SocketDisconnectedEventArgs (device));
		}

		/// <summary>
		/// Opens the socket of a device still plugged in, once it has its serial from the server.
		/// </summary>
		private void OpenSocket (USBConnectedDevice device, string serial, string address)
		{
			if (!devices.Contains (device))
				return;
			device.SerialNumberFromServer = serial;
			sockets.Add (device);
			SocketConnected?.Invoke (this, new SocketConnectedEventArgs (device, address, 0));
		}

		private sealed class SerialReceiver : global::Java.Lang.Object, IReceiveSerialFromServerListener {
			private readonly USBListener listener;
			private readonly USBConnectedDevice device;

			public SerialReceiver (USBListener listener, USBConnectedDevice device)
			{
				this.listener = listener;
				this.device = device;
			}

			/// <summary>
			/// Context, the serial from the server and the passthrough address.
			/// </summary>
			public void OnReceiveSerialFromServer (global::Android.Content.Context p0, string p1, string p2)
			{
				listener.OpenSocket (device, p1, p2);
			}
		}
	}

	/// <summary>
	/// A tool on the USB port.
	/// </summary>
	public class USBConnectedDevice {
		public USBConnectedDevice (long serialID)
		{
			SerialID = serialID;
		}

		public long SerialID { get; }

		/// <summary>
		/// The serial the server gave for <see cref="SerialID"/>; null until the socket is opened.
		/// </summary>
		public string SerialNumberFromServer { get; internal set; }
	}
}
