/*
 * Binds the Java USBDisconnectedListener interface, which Java code calls with the
 * USBConnectedDevice that the event concerns.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/USBDisconnectedListener", "", "IT.Branolio.Cloningtool.Lib.IUSBDisconnectedListenerInvoker")]
public interface IUSBDisconnectedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The signature takes one USBConnectedDevice and returns nothing. Its shape is the same as
	/// onSocketDisconnected's, but it is bound under a different Java method name.
	/// </summary>
	[global::Android.Runtime.Register("onUsbDisconnected", "(Lit/branolio/cloningtool/lib/USBConnectedDevice;)V", "GetOnUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_Handler:IT.Branolio.Cloningtool.Lib.IUSBDisconnectedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnUsbDisconnected(USBConnectedDevice p0);
}
