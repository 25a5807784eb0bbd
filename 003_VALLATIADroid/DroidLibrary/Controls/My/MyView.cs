using System;
using Android.Views;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// Wraps an Android view as a portable control. Every property reads and writes the view on the
	/// UI thread, so controllers may use it from any thread.
	/// </summary>
	public class MyView<T> : IControl where T : View
	{
		public MyView(T control)
		{
			Control = control ?? throw new ArgumentNullException(nameof(control));
			Visible = control.VisibleObservable();
			Enabled = Property(() => Control.Enabled, value => Control.Enabled = value);
		}

		public T Control { get; }

		public IViewParent Parent => Control.Parent;

		public IObservableProperty<bool> Visible { get; }

		public IObservableProperty<bool> Enabled { get; }

		/// <summary>
		/// In pixels; a view without margins in its layout parameters is left as it is.
		/// </summary>
		public int MarginRight
		{
			set => ViewExtensions.RunOnUi(() =>
			{
				if (Control.LayoutParameters is ViewGroup.MarginLayoutParams margins)
					margins.RightMargin = value;
			});
		}

		/// <summary>
		/// A property of the view that no event reports: it keeps the last value written.
		/// </summary>
		protected static IObservableProperty<TV> Property<TV>(Func<TV> get, Action<TV> set) =>
			new ThreadSafeWrapper<TV>(ObservableProperty.Passive(get, set), ViewExtensions.RunOnUi);

		/// <summary>
		/// A property of the view whose changes the event reports.
		/// </summary>
		protected static IObservableProperty<TV> Property<TV, TA>(Func<TV> get, Action<TV> set, Action<EventHandler<TA>> subscribe, Action<EventHandler<TA>> unsubscribe) =>
			new ThreadSafeWrapper<TV>(ObservableProperty.Create(get, set, subscribe, unsubscribe), ViewExtensions.RunOnUi);
	}

	public class MyView : MyView<View>
	{
		public MyView(View control) : base(control)
		{
		}
	}
}
