/*
 * Binds the Java SocketDisconnectedListener interface, which Java code calls with the
 * USBConnectedDevice that the event concerns.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/SocketDisconnectedListener", "", "IT.Branolio.Cloningtool.Lib.ISocketDisconnectedListenerInvoker")]
public interface ISocketDisconnectedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The C# method name OnSocketDisconnected maps to the Java name onSocketDisconnected through
	/// this attribute, not through naming rules.
	/// </summary>
	[global::Android.Runtime.Register("onSocketDisconnected", "(Lit/branolio/cloningtool/lib/USBConnectedDevice;)V", "GetOnSocketDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_Handler:IT.Branolio.Cloningtool.Lib.ISocketDisconnectedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnSocketDisconnected(USBConnectedDevice p0);
}
