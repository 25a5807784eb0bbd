/*
 * Binds the Java SocketConnectedListener interface to C#. Java code calls it with a
 * USBConnectedDevice, a string and an int.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/SocketConnectedListener", "", "IT.Branolio.Cloningtool.Lib.ISocketConnectedListenerInvoker")]
public interface ISocketConnectedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The first parameter is the library's own Java type
	/// it/branolio/cloningtool/lib/USBConnectedDevice, so the C# USBConnectedDevice binding must
	/// stay registered under that Java name.
	/// </summary>
	[global::Android.Runtime.Register("onSocketConnected", "(Lit/branolio/cloningtool/lib/USBConnectedDevice;Ljava/lang/String;I)V", "GetOnSocketConnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_Ljava_lang_String_IHandler:IT.Branolio.Cloningtool.Lib.ISocketConnectedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnSocketConnected(USBConnectedDevice p0, string p1, int p2);
}
