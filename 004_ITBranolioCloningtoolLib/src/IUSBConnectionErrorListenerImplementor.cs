/*
 * Bridges a Java USB connection error callback to a .NET event handler. The constructor creates
 * the matching Java peer object, and each OnUsbConnectionError call wraps the device and exception
 * in USBConnectionErrorEventArgs and raises Handler with the stored sender.
 */
using System;
using Android.Runtime;
using Android.Hardware.Usb;
using Java.Lang;

namespace IT.Branolio.Cloningtool.Lib
{
	/// <summary>
	/// Implements <c>IUSBConnectionErrorListener</c> as weakly typed <c>EventHandler</c>.
	/// </summary>
	[global::Android.Runtime.Register ("mono/it/branolio/cloningtool/lib/USBConnectionErrorListenerImplementor")]
	internal sealed class IUSBConnectionErrorListenerImplementor : global::Java.Lang.Object, global::IT.Branolio.Cloningtool.Lib.IUSBConnectionErrorListener {

		object sender;

		public IUSBConnectionErrorListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/it/branolio/cloningtool/lib/USBConnectionErrorListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// Completes the Java construction begun in the base call, using the same no-argument
			// "()V" signature.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		internal static bool __IsEmpty (IUSBConnectionErrorListenerImplementor value)
		{
			// A listener with no handler attached counts as empty.
			return value.Handler == null;
		}

		public System.EventHandler<USBConnectionErrorEventArgs> Handler;

		public void OnUsbConnectionError(UsbDevice? p0, global::Java.Lang.Exception? p1)
		{
			// Copying Handler to a local first means a concurrent unsubscribe cannot make the
			// invocation hit null after the check.
			var __h = Handler;
			if (__h != null)
				__h (sender, new USBConnectionErrorEventArgs (p0, p1));
		}
	}
}
