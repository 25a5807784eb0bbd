using System;
using Android.Views;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.DroidLibrary.Extensions
{
	/// <summary>
	/// View and handler helpers shared by the controls.
	/// </summary>
	public static class ViewExtensions
	{
		/// <summary>
		/// Runs the action on the UI thread and waits for it; at once when already there.
		/// </summary>
		public static void RunOnUi(Action action) => Android.App.Application.SynchronizationContext.Send(_ => action(), null);

		/// <summary>
		/// The view's visibility as a property: true is Visible, false is Gone. Reads and writes go
		/// through the UI thread; a change made to the view directly is not seen.
		/// </summary>
		public static IObservableProperty<bool> VisibleObservable(this View view) =>
			new ThreadSafeWrapper<bool>(
				ObservableProperty.Passive(() => view.Visibility == ViewStates.Visible, value => view.Visibility = value ? ViewStates.Visible : ViewStates.Gone),
				RunOnUi);

		/// <summary>
		/// An exception thrown by the handler is logged instead of ending the program.
		/// </summary>
		public static EventHandler<T> SafeWrap<T>(this EventHandler<T> handler) => (sender, e) =>
		{
			try
			{
				handler(sender, e);
			}
			catch (Exception exception)
			{
				Logger.E(exception);
			}
		};
	}
}
