using Android.Views;
using VALLATIA.Portable.Application.ServerUtils;

namespace VALLATIA.DroidLibrary.Fragments
{
	/// <summary>
	/// A page whose controller, shared with the other platforms, is made from its view each time
	/// the view is made; the fragment is the controller's page.
	/// </summary>
	public abstract class CrossFragment<T> : AutoFragment, IServerUtils
	{
		public abstract IServerUtilsApplication Application { get; }

		public T Controller { get; private set; }

		protected sealed override void SetupViews(View view)
		{
		}

		protected sealed override void OnAutoCreate(View view) => Controller = OnPageCreate(view);

		protected abstract T OnPageCreate(View view);
	}
}
