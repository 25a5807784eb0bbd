/*
 * Binds the Java ServiceToMainListener. Unlike the other listeners, it derives from
 * Android.OS.IInterface, the base for binder interfaces. It carries two kinds of calls: a named
 * callback with an optional Bundle, and log entries.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/ServiceToMainListener", "", "IT.Branolio.Cloningtool.Lib.IServiceToMainListenerInvoker")]
public interface IServiceToMainListener : global::Android.OS.IInterface
{
	/// <summary>
	/// p1 is nullable, so an implementation must accept a callback that comes with no Bundle.
	/// </summary>
	[global::Android.Runtime.Register("handleCallback", "(Ljava/lang/String;Landroid/os/Bundle;)V", "GetHandleCallback_Ljava_lang_String_Landroid_os_Bundle_Handler:IT.Branolio.Cloningtool.Lib.IServiceToMainListenerInvoker, VALLATIA.DroidNativeLib")]
	void HandleCallback(string p0, global::Android.OS.Bundle? p1);

	/// <summary>
	/// This has the same int, string, long shape as LogListener.onLog, but it is registered under
	/// the Java name log.
	/// </summary>
	[global::Android.Runtime.Register("log", "(ILjava/lang/String;J)V", "GetLog_ILjava_lang_String_JHandler:IT.Branolio.Cloningtool.Lib.IServiceToMainListenerInvoker, VALLATIA.DroidNativeLib")]
	void Log(int p0, string p1, long p2);
}
