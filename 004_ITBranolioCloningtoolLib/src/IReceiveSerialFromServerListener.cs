/*
 * Binds the Java interface ReceiveSerialFromServerListener to C#, so a .NET object can receive a
 * callback carrying an Android Context and two strings.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/ReceiveSerialFromServerListener", "", "IT.Branolio.Cloningtool.Lib.IReceiveSerialFromServerListenerInvoker")]
public interface IReceiveSerialFromServerListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The JNI signature lists Context, String and String in that order. This order must match the
	/// C# parameters p0, p1 and p2, because the binding maps arguments by position.
	/// </summary>
	[global::Android.Runtime.Register("onReceiveSerialFromServer", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "GetOnReceiveSerialFromServer_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Handler:IT.Branolio.Cloningtool.Lib.IReceiveSerialFromServerListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnReceiveSerialFromServer(global::Android.Content.Context p0, string p1, string p2);
}
