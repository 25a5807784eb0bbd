/*
 * Binds the Java ServiceStartedListener interface, which Java code calls with a boolean and a list
 * of USBConnectedDevice objects.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/ServiceStartedListener", "", "IT.Branolio.Cloningtool.Lib.IServiceStartedListenerInvoker")]
public interface IServiceStartedListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// The JNI signature declares a java.util.ArrayList, while the C# side receives it as
	/// IList&lt;USBConnectedDevice&gt;. The binding converts the Java list into that generic list.
	/// </summary>
	[global::Android.Runtime.Register("onServiceStarted", "(ZLjava/util/ArrayList;)V", "GetOnServiceStarted_ZLjava_util_ArrayList_Handler:IT.Branolio.Cloningtool.Lib.IServiceStartedListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnServiceStarted(bool p0, global::System.Collections.Generic.IList<USBConnectedDevice> p1);
}
