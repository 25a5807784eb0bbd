/*
 * Receives USB permission, attach and detach broadcasts and forwards each to the matching library
 * handler.
 */
using Android.App;
using Android.Content;
using VALLATIA.Portable;
using VALLATIA.Portable.Log;
using System;

namespace VALLATIA.Droid.Serial.Receivers
{
	[BroadcastReceiver]
	[IntentFilter(new[] { "com.android.example.USB_PERMISSION", Android.Hardware.Usb.UsbManager.ActionUsbDeviceDetached, Android.Hardware.Usb.UsbManager.ActionUsbDeviceAttached })]
	sealed class UsbReceiver : BroadcastReceiver
	{
		public override async void OnReceive(Context context, Intent intent)
		{
			if (intent == null)
				throw new ArgumentNullException(nameof(intent));

			var action = intent.Action;
			Logger.D($"UsbReceiver: Received intent {action}");

			// Any other action falls through, and nothing is done.
			switch (action)
			{
				case "com.android.example.USB_PERMISSION":
					var currentApp = App.Current;
					// Without a current app instance, the library handler that takes only the
					// intent is used instead of this app's handler.
					if (currentApp == null)
					{
						await global::VALLATIA.DroidLibrary.Serial.AndroidSerialController.GotPermissionAsync(intent);
					}
					else
					{
						await AndroidSerialController.GotPermissionAsync(currentApp, intent);
					}
					break;

				case Android.Hardware.Usb.UsbManager.ActionUsbDeviceAttached:
					await global::VALLATIA.DroidLibrary.Serial.AndroidSerialController.AttachedAsync(context, intent);
					break;

				case Android.Hardware.Usb.UsbManager.ActionUsbDeviceDetached:
					await global::VALLATIA.DroidLibrary.Serial.AndroidSerialController.DetachedAsync(intent);
					break;
			}
		}
	}
}
