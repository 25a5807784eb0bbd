/*
 * Binds the Java SocketConnectionErrorListener to C#, so a .NET object can receive a
 * java.lang.Exception from Java code.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/SocketConnectionErrorListener", "", "IT.Branolio.Cloningtool.Lib.ISocketConnectionErrorListenerInvoker")]
public interface ISocketConnectionErrorListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The parameter is Java.Lang.Exception rather than a .NET exception, so implementations handle
	/// the Java exception object itself.
	/// </summary>
	[global::Android.Runtime.Register("onSocketError", "(Ljava/lang/Exception;)V", "GetOnSocketError_Ljava_lang_Exception_Handler:IT.Branolio.Cloningtool.Lib.ISocketConnectionErrorListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnSocketError(global::Java.Lang.Exception p0);
}
