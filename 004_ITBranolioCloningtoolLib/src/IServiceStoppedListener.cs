/*
 * Binds the Java ServiceStoppedListener interface to C#, so a .NET object can receive a
 * single-boolean callback from Java code.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/ServiceStoppedListener", "", "IT.Branolio.Cloningtool.Lib.IServiceStoppedListenerInvoker")]
public interface IServiceStoppedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The signature (Z)V means one boolean parameter and no return value.
	/// </summary>
	[global::Android.Runtime.Register("onServiceStopped", "(Z)V", "GetOnServiceStopped_ZHandler:IT.Branolio.Cloningtool.Lib.IServiceStoppedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnServiceStopped(bool p0);
}
