/*
 * Handles a USB permission result. It logs and stops when permission was denied or the intent
 * carried no device. Otherwise it opens a port only for devices that the library's Is884 check
 * accepts.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware.Usb;
using VALLATIA.Portable;
using VALLATIA.Portable.Log;

namespace VALLATIA.Droid.Serial
{
	public static class AndroidSerialController
	{
		public static async Task GotPermissionAsync(App<MainActivity> currentApp, Intent intent)
		{
			var device = intent.GetParcelableExtra(UsbManager.ExtraDevice) as UsbDevice;

			if (!intent.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false))
			{
				Logger.D($"Permission denied for device {device}");
				return;
			}
			if (device == null)
			{
				Logger.D($"Got access to null device?");
				return;
			}
			Logger.D($"Got access to device {device}");
			if (DroidLibrary.Serial.AndroidSerialController.Is884(device))
			{
				await DroidLibrary.Serial.AndroidSerialController.GetPortAsync(device);
			}

		}
	}
}
