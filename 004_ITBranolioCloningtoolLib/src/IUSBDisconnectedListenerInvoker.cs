/*
 * Wraps a Java object that implements the USBDisconnectedListener interface so that .NET code can
 * call it through IUSBDisconnectedListener. The constructor checks the handle's Java type and
 * keeps a global reference to its class, which method lookups use and Dispose releases.
 * OnUsbDisconnected forwards calls to Java, while the static n_ method routes calls coming from
 * Java to a managed listener.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Runtime;
using Java.Interop;

namespace IT.Branolio.Cloningtool.Lib
{
	[global::Android.Runtime.Register ("it/branolio/cloningtool/lib/USBDisconnectedListener", DoNotGenerateAcw=true)]
	internal class IUSBDisconnectedListenerInvoker : global::Java.Lang.Object, IUSBDisconnectedListener {
		static readonly JniPeerMembers _members = new XAPeerMembers ("it/branolio/cloningtool/lib/USBDisconnectedListener", typeof (IUSBDisconnectedListenerInvoker));

		/// <summary>
		/// Global reference to the wrapped object's runtime class, held until Dispose and zero
		/// afterwards.
		/// </summary>
		nint class_ref;

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override nint ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new IUSBDisconnectedListener? GetObject (nint handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IUSBDisconnectedListener> (handle, transfer);
		}

		static nint Validate (nint handle)
		{
			// Runs before the base constructor takes the handle, so an object of the wrong Java
			// type is rejected with InvalidCastException instead of being wrapped.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						   global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "it.branolio.cloningtool.lib.USBDisconnectedListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check stops a repeated Dispose from deleting the global reference twice.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IUSBDisconnectedListenerInvoker (nint handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference valid only in the current JNI frame, so it
			// is promoted to a global one and the local is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_;
#pragma warning disable 0169
		static Delegate GetOnUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_Handler ()
		{
			// The delegate is created on first request and reused after that.
			if (cb_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_ == null)
				cb_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_);
			return cb_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_;
		}

		static void n_OnUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer leaves ownership of both incoming references with the Java caller.
			IUSBDisconnectedListener __this = global::Java.Lang.Object.GetObject<IUSBDisconnectedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IT.Branolio.Cloningtool.Lib.USBConnectedDevice? p0 = global::Java.Lang.Object.GetObject<global::IT.Branolio.Cloningtool.Lib.USBConnectedDevice> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnUsbDisconnected (p0);
		}
#pragma warning restore 0169

		IntPtr id_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_;
		public unsafe void OnUsbDisconnected (global::IT.Branolio.Cloningtool.Lib.USBConnectedDevice? p0)
		{
			// The method ID is looked up on the object's own class at the first call and cached
			// per instance.
			if (id_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_ == IntPtr.Zero)
				id_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_ = JNIEnv.GetMethodID (class_ref, "onUsbDisconnected", "(Lit/branolio/cloningtool/lib/USBConnectedDevice;)V");
			JValue* __args = stackalloc JValue [1];
			// A null device reaches Java as a null reference.
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUsbDisconnected_Lit_branolio_cloningtool_lib_USBConnectedDevice_, __args);
		}

		static nint java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

	}
}
