/*
 * Managed peer for the Java class it/branolio/cloningtool/lib/BuildConfig. A single static
 * JniPeerMembers instance, keyed by that JNI class name, holds the Java class reference that
 * class_ref and ThresholdClass return. The parameterless constructor creates a new Java object
 * through the "()V" constructor.
 */
using System;
using System.Runtime.Versioning;
using Android.Runtime;

namespace IT.Branolio.Cloningtool.Lib {
	/// <java-name>it/branolio/cloningtool/lib/BuildConfig</java-name>
	[Register ("it/branolio/cloningtool/lib/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("it/branolio/cloningtool/lib/BuildConfig", typeof (BuildConfig));

		
		/// <summary>
		/// Wraps a Java reference that already exists, and transfer states who owns that handle.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='it.branolio.cloningtool.lib']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle here means this peer is already bound to a Java object, so a second
			// Java instance is not created.
			if (Handle != IntPtr.Zero)
				return;
		
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is taken over before FinishCreateInstance runs, so that call acts on the
			// object this peer now owns.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
