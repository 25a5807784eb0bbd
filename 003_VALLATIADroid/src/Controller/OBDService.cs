/*
 * Android service that owns one OBDConnector for its lifetime: OnCreate builds and starts it and
 * forwards its FatalError, OnDestroy stops it, and each bind hands out a new OBDBinder.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable;
using VALLATIA.Portable.Log;

namespace VALLATIA.Droid.Controller
{
    [Service(Name = "it.branolio.obdService")]
    public class OBDService : Service
	{
	    public event EventHandler FatalError;

		private OBDConnector connector;

		public override IBinder OnBind(Intent intent)
		{
			Logger.G("prelude", nameof(OnBind));

			return new OBDBinder(this);
		}

		public override void OnCreate()
		{
			base.OnCreate();

			Logger.G("prelude", nameof(OnCreate));

			connector = new OBDConnector();
			connector.FatalError += (sender, e) => FatalError?.Invoke(sender, e);
			connector.Start();
		}

		public override void OnDestroy()
		{
			Logger.G("prelude", nameof(OnDestroy));

			// The field is cleared before Stop, so a second OnDestroy finds null and does nothing.
			var next = connector;
			connector = null;
			next?.Stop();

			base.OnDestroy();
		}

		public override bool OnUnbind(Intent intent)
		{
			Logger.G("prelude", nameof(OnUnbind));

			return base.OnUnbind(intent);
		}
	}
}
