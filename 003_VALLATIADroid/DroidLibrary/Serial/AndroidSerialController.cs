using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using VALLATIA.Portable.Log;

namespace VALLATIA.DroidLibrary.Serial
{
	/// <summary>
	/// The USB devices of the app. A cloning tool (an 884) gets its port once the user allows it;
	/// any other device is an OBD device, listed with its connection as it is attached (the device
	/// filter of the app lets it in) and taken off the list, its connection closed, when detached.
	/// </summary>
	public static class AndroidSerialController
	{
		/// <summary>
		/// The action of the broadcast that answers a permission request.
		/// </summary>
		public const string ActionUsbPermission = "com.android.example.USB_PERMISSION";

		/// <summary>
		/// The USB vendor and product of the 884, as the PC layer finds it (006 PC/Enumerator/Old.cs).
		/// </summary>
		private const int Vendor884 = 0xFFFF, Product884 = 0x0002;

		private static readonly List<OBDDevice> obdDevices = new List<OBDDevice>();
		private static readonly Dictionary<string, UsbSerialConnection> ports = new Dictionary<string, UsbSerialConnection>();

		public static event EventHandler<OBDEventArgs> OBDConnected;

		public static event EventHandler<OBDEventArgs> OBDDetached;

		public static IEnumerable<OBDDevice> OBDDevices
		{
			get
			{
				lock (obdDevices)
					return obdDevices.ToList();
			}
		}

		public static bool Is884(UsbDevice device) => device.VendorId == Vendor884 && device.ProductId == Product884;

		/// <summary>
		/// Lists a device the USB listener service connects itself.
		/// </summary>
		public static void AddOBDDevice(string id, string serial) => Add(new OBDDevice(id, serial));

		public static void RemoveOBDDevice(string id, string serial) => Remove(d => d.Id == id && d.Serial == serial);

		public static void ClearOBDDevices() => Remove(d => true);

		/// <summary>
		/// The port of the tool, opened; the same one while the tool stays attached.
		/// </summary>
		public static Task<UsbSerialConnection> GetPortAsync(UsbDevice device)
		{
			lock (ports)
			{
				if (!ports.TryGetValue(device.DeviceName, out var port))
					ports[device.DeviceName] = port = new UsbSerialConnection(device);
				return Task.Run(() =>
				{
					var open = port.CheckOpen();
					Logger.D($"Port of {device}: {open}");
					return port;
				});
			}
		}

		/// <summary>
		/// The answer to a permission request: a tool the user allowed gets its port, any other
		/// device is an OBD device.
		/// </summary>
		public static async Task GotPermissionAsync(Intent intent)
		{
			var device = intent.GetParcelableExtra(UsbManager.ExtraDevice) as UsbDevice;
			if (device == null || !intent.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false))
			{
				Logger.D($"Permission denied for device {device}");
				return;
			}
			if (Is884(device))
				await GetPortAsync(device);
			else
				ConnectOBD(device);
		}

		public static Task AttachedAsync(Context context, Intent intent)
		{
			var device = intent.GetParcelableExtra(UsbManager.ExtraDevice) as UsbDevice;
			if (device != null)
				Attached(context, device);
			return Task.CompletedTask;
		}

		public static Task DetachedAsync(Intent intent)
		{
			if (!(intent.GetParcelableExtra(UsbManager.ExtraDevice) is UsbDevice device))
				return Task.CompletedTask;
			Logger.D($"Detached {device}");
			UsbSerialConnection port;
			lock (ports)
				if (ports.TryGetValue(device.DeviceName, out port))
					ports.Remove(device.DeviceName);
			port?.Close();
			Remove(d => d.Connection?.Device.DeviceName == device.DeviceName);
			return Task.CompletedTask;
		}

		/// <summary>
		/// The devices attached before the app looked: each is taken as if attached now.
		/// </summary>
		public static void RequestForExisting(Activity activity)
		{
			foreach (var device in Manager(activity).DeviceList.Values)
				Attached(activity, device);
		}

		private static UsbManager Manager(Context context) => (UsbManager)context.GetSystemService(Context.UsbService);

		/// <summary>
		/// A tool asks the user for permission unless it has it; an OBD device not yet listed is connected.
		/// </summary>
		private static void Attached(Context context, UsbDevice device)
		{
			Logger.D($"Attached {device}");
			if (!Is884(device))
			{
				ConnectOBD(device);
				return;
			}
			var manager = Manager(context);
			var granted = new Intent(ActionUsbPermission).PutExtra(UsbManager.ExtraDevice, device);
			if (manager.HasPermission(device))
				context.SendBroadcast(granted.PutExtra(UsbManager.ExtraPermissionGranted, true));
			else
				manager.RequestPermission(device, PendingIntent.GetBroadcast(context, 0, granted, PendingIntentFlags.Mutable));
		}

		private static void ConnectOBD(UsbDevice device)
		{
			lock (obdDevices)
				if (obdDevices.Any(d => d.Connection?.Device.DeviceName == device.DeviceName))
					return;
			Add(new OBDDevice(device.DeviceName, null, new UsbSerialConnection(device)));
		}

		private static void Add(OBDDevice device)
		{
			lock (obdDevices)
				obdDevices.Add(device);
			OBDConnected?.Invoke(null, new OBDEventArgs(device));
		}

		private static void Remove(Func<OBDDevice, bool> which)
		{
			List<OBDDevice> removed;
			lock (obdDevices)
			{
				removed = obdDevices.Where(which).ToList();
				obdDevices.RemoveAll(removed.Contains);
			}
			foreach (var device in removed)
			{
				device.Detached();
				OBDDetached?.Invoke(null, new OBDEventArgs(device));
			}
		}

		public sealed class OBDEventArgs : EventArgs
		{
			public OBDEventArgs(OBDDevice device)
			{
				Device = device;
			}

			public OBDDevice Device { get; }
		}
	}
}
