/*
 * Exposes the Java interface it/branolio/cloningtool/lib/LogListener to C#, so that Java code can
 * pass log entries to a .NET implementation.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/LogListener", "", "IT.Branolio.Cloningtool.Lib.ILogListenerInvoker")]
public interface ILogListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The JNI signature (ILjava/lang/String;J)V stands for an int, a string and a long with a void
	/// return. It must match the Java method exactly, or Java calls will not reach this member.
	/// </summary>
	[global::Android.Runtime.Register("onLog", "(ILjava/lang/String;J)V", "GetOnLog_ILjava_lang_String_JHandler:IT.Branolio.Cloningtool.Lib.ILogListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnLog(int p0, string p1, long p2);
}
