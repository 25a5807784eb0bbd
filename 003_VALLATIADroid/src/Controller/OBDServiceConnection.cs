/*
 * Holds the OBDBinder of a bound OBDService and forwards its FatalError to this connection's
 * subscribers.
 */
using System;
using Android.Content;
using Android.OS;
using Java.Lang;
using VALLATIA.Portable;
using VALLATIA.Portable.Log;

namespace VALLATIA.Droid.Controller
{
	class OBDServiceConnection : Java.Lang.Object, IServiceConnection
	{
		public OBDBinder Binder { get; private set; }

		public event System.EventHandler FatalError;

		public void OnServiceConnected(ComponentName name, IBinder binder)
		{
			// A binder of any other type leaves Binder null and subscribes nothing;
			// OnServiceDisconnected clears it again.
			Binder = binder as OBDBinder;

			if (Binder != null) Binder.FatalError += (sender, e) => FatalError?.Invoke(sender, e);

			Logger.D("OnServiceConnected " + name.ClassName);

			Logger.D("onServiceConnected - " + (Binder == null ? "not " : "") + "bound to service " + name.ClassName);
		}

		public void OnServiceDisconnected(ComponentName name)
		{
			Binder = null;

			Logger.D("OnServiceDisconnected " + name?.ClassName);
		}
	}
}
