/*
 * Binds the Java USBConnectedListener interface. Java code calls it with a long and a
 * ReceiveSerialFromServerListener.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/USBConnectedListener", "", "IT.Branolio.Cloningtool.Lib.IUSBConnectedListenerInvoker")]
public interface IUSBConnectedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The second argument is itself a listener object, so the implementation receives a callback
	/// it can later invoke through OnReceiveSerialFromServer.
	/// </summary>
	[global::Android.Runtime.Register("onUsbConnected", "(JLit/branolio/cloningtool/lib/ReceiveSerialFromServerListener;)V", "GetOnUsbConnected_JLit_branolio_cloningtool_lib_ReceiveSerialFromServerListener_Handler:IT.Branolio.Cloningtool.Lib.IUSBConnectedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnUsbConnected(long p0, IReceiveSerialFromServerListener p1);
}
