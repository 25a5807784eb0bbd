/*
 * Turns Java USB disconnection callbacks into a .NET event. The constructor creates the Java peer,
 * and OnUsbDisconnected wraps the device in USBDisconnectedEventArgs and raises Handler with the
 * stored sender.
 */
using System;
using Android.Runtime;
using Android.Hardware.Usb;

namespace IT.Branolio.Cloningtool.Lib
{
	/// <summary>
	/// Implements <c>IUSBDisconnectedListener</c> as weakly typed <c>EventHandler</c>.
	/// </summary>
	[global::Android.Runtime.Register ("mono/it/branolio/cloningtool/lib/USBDisconnectedListenerImplementor")]
	internal sealed class IUSBDisconnectedListenerImplementor : global::Java.Lang.Object, global::IT.Branolio.Cloningtool.Lib.IUSBDisconnectedListener {
		object sender;

		public IUSBDisconnectedListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/it/branolio/cloningtool/lib/USBDisconnectedListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			// The stored sender becomes the first argument of every raised event.
			this.sender = sender;
		}

		internal static bool __IsEmpty (IUSBDisconnectedListenerImplementor value)
		{
			return value.Handler == null;
		}

		public System.EventHandler<USBDisconnectedEventArgs> Handler;

		public void OnUsbDisconnected (USBConnectedDevice? p0)
		{
			// Reading Handler once keeps the null check and the call on the same delegate even if
			// subscribers change meanwhile.
			var __h = Handler;
			if (__h != null)
				__h (sender, new USBDisconnectedEventArgs (p0));
		}
	}
}
