/*
 * Binds the Java binder interface IUSBService, which derives from Android.OS.IInterface. Through
 * it a .NET caller can read the connected devices, set up the service and update its notification.
 * InitService is the only member that takes an IServiceToMainListener, so it is where a caller
 * hands over the callback object the service can report through. OnReceiveSerialNumberFromServer
 * lets the caller pass a USBConnectedDevice and two strings into the service.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/IUSBService", "", "IT.Branolio.Cloningtool.Lib.IUSBServiceInvoker")]
public interface IUSBService : global::Android.OS.IInterface
{

	/// <summary>
	/// This is the non-generic IList, and it may be null. Callers must check for null and cast each
	/// element themselves.
	/// </summary>
	global::System.Collections.IList? ConnectedDevices {
		// The getter is bound to the Java method getConnectedDevices, which returns a
		// java.util.List.
		[global::Android.Runtime.Register("getConnectedDevices", "()Ljava/util/List;", "GetGetConnectedDevicesHandler:IT.Branolio.Cloningtool.Lib.IUSBServiceInvoker, VALLATIA.DroidNativeLib")]
		get;
	}

	/// <summary>
	/// The Java parameters are two Strings, three ints, a boolean and a ServiceToMainListener, in
	/// that order. The C# parameters p0 to p6 follow the same positions.
	/// </summary>
	[global::Android.Runtime.Register("initService", "(Ljava/lang/String;Ljava/lang/String;IIIZLit/branolio/cloningtool/lib/ServiceToMainListener;)V", "GetInitService_Ljava_lang_String_Ljava_lang_String_IIIZLit_branolio_cloningtool_lib_ServiceToMainListener_Handler:IT.Branolio.Cloningtool.Lib.IUSBServiceInvoker, VALLATIA.DroidNativeLib")]
	void InitService(string? p0, string? p1, int p2, int p3, int p4, bool p5, IServiceToMainListener? p6);

	/// <summary>
	/// The device argument is nullable here, while both strings are declared non-null.
	/// </summary>
	[global::Android.Runtime.Register("onReceiveSerialNumberFromServer", "(Lit/branolio/cloningtool/lib/USBConnectedDevice;Ljava/lang/String;Ljava/lang/String;)V", "GetOnReceiveSerialNumberFromServer_Lit_branolio_cloningtool_lib_USBConnectedDevice_Ljava_lang_String_Ljava_lang_String_Handler:IT.Branolio.Cloningtool.Lib.IUSBServiceInvoker, VALLATIA.DroidNativeLib")]
	void OnReceiveSerialNumberFromServer(USBConnectedDevice? p0, string p1, string p2);

	/// <summary>
	/// The trailing Z in the signature means the Java method returns a boolean, which arrives here
	/// as the bool result.
	/// </summary>
	[global::Android.Runtime.Register("updateServiceNotification", "(Ljava/lang/String;Ljava/lang/String;IIZ)Z", "GetUpdateServiceNotification_Ljava_lang_String_Ljava_lang_String_IIZHandler:IT.Branolio.Cloningtool.Lib.IUSBServiceInvoker, VALLATIA.DroidNativeLib")]
	bool UpdateServiceNotification(string? p0, string? p1, int p2, int p3, bool p4);
}
