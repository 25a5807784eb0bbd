using System;
using Android.App;
using Android.OS;
using Android.Views;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.DroidLibrary.Fragments
{
	/// <summary>
	/// A page built from its layout: <see cref="SetupViews"/> finds the views, then
	/// <see cref="OnAutoCreate(View)"/> binds them. The page is loaded when it is first resumed
	/// after its view was made, and unloaded when its view goes.
	/// </summary>
	public abstract class AutoFragment : Fragment, IPage
	{
		private bool loaded;

		public event EventHandler PageLoaded;

		public event EventHandler PageUnloaded;

		public abstract string Title { get; }

		protected abstract int LayoutId { get; }

		/// <summary>
		/// The id of the logo in the layout, which is hidden unless this names it.
		/// </summary>
		protected virtual int? LogoId => null;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = CreateView(inflater, container);
			if (LogoId is int logoId && view.FindViewById(logoId) is View logo)
				logo.Visibility = ViewStates.Visible;
			SetupViews(view);
			OnAutoCreate(view);
			return view;
		}

		/// <summary>
		/// A page shown on its own gives the activity its title.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if (ParentFragment == null)
				Activity.Title = Title;
			if (loaded)
				return;
			loaded = true;
			PageLoaded?.Invoke(this, EventArgs.Empty);
		}

		public override void OnDestroyView()
		{
			if (loaded)
			{
				loaded = false;
				PageUnloaded?.Invoke(this, EventArgs.Empty);
			}
			base.OnDestroyView();
		}

		protected virtual View CreateView(LayoutInflater inflater, ViewGroup container) => inflater.Inflate(LayoutId, container, false);

		protected abstract void SetupViews(View view);

		protected virtual void OnAutoCreate(View view)
		{
		}
	}

	/// <summary>
	/// A page whose controller is made once its views are found, each time its view is made.
	/// </summary>
	public abstract class AutoFragment<T> : AutoFragment, IServerUtils
	{
		public abstract IServerUtilsApplication Application { get; }

		public T Controller { get; private set; }

		protected sealed override void OnAutoCreate(View view) => Controller = OnAutoCreate();

		protected abstract T OnAutoCreate();
	}
}
