/*
 * Binds the Java USBConnectionErrorListener interface to C#, so a .NET object can receive a Java
 * exception along with the Android UsbDevice involved.
 */
namespace IT.Branolio.Cloningtool.Lib;

[global::Android.Runtime.Register("it/branolio/cloningtool/lib/USBConnectionErrorListener", "", "IT.Branolio.Cloningtool.Lib.IUSBConnectionErrorListenerInvoker")]
public interface IUSBConnectionErrorListener : global::Android.Runtime.IJavaObject
{
	/// <summary>
	/// This callback takes the framework's UsbDevice, not USBConnectedDevice as the disconnect and
	/// socket listeners do.
	/// </summary>
	[global::Android.Runtime.Register("onUsbConnectionError", "(Landroid/hardware/usb/UsbDevice;Ljava/lang/Exception;)V", "GetOnUsbConnectionError_Landroid_hardware_usb_UsbDevice_Ljava_lang_Exception_Handler:IT.Branolio.Cloningtool.Lib.IUSBConnectionErrorListenerInvoker, VALLATIA.DroidNativeLib")]
	void OnUsbConnectionError(global::Android.Hardware.Usb.UsbDevice p0, global::Java.Lang.Exception p1);
}
