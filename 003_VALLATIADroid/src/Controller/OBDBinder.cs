/*
 * Gives bound clients the OBDService and re-raises the service's FatalError as the binder's own
 * event.
 */
using Android.OS;

namespace VALLATIA.Droid.Controller
{
	public class OBDBinder : Binder
	{
		public event System.EventHandler FatalError;

		public OBDBinder(OBDService service)
		{
			Service = service;

			Service.FatalError += (sender, e) => FatalError?.Invoke(sender, e);
		}

		public OBDService Service { get; }
	}
}
