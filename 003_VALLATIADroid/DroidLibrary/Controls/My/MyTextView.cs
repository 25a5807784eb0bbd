using System;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// A text view as a label: its text, colours, tag and touches.
	/// </summary>
	public class MyTextView<T> : MyView<T>, ILabel where T : TextView
	{
		private EventHandler mouseDown, mouseUp;
		private bool touchListened;

		public MyTextView(T control) : base(control)
		{
			Text = Property<string, TextChangedEventArgs>(() => Control.Text, value => Control.Text = value, h => Control.TextChanged += h, h => Control.TextChanged -= h);
		}

		public IObservableProperty<string> Text { get; }

		/// <summary>
		/// The view's tag as text, as the layout gives it.
		/// </summary>
		public string Tag => Control.Tag?.ToString();

		public event EventHandler Click
		{
			add => Control.Click += value;
			remove => Control.Click -= value;
		}

		/// <summary>
		/// Raised when a touch goes down and up on the view; a touch still clicks it.
		/// </summary>
		public event EventHandler MouseDown
		{
			add { ListenToTouch(); mouseDown += value; }
			remove => mouseDown -= value;
		}

		public event EventHandler MouseUp
		{
			add { ListenToTouch(); mouseUp += value; }
			remove => mouseUp -= value;
		}

		public void CallClick() => ViewExtensions.RunOnUi(() => Control.PerformClick());

		public void SetForegroundColor(byte a, byte r, byte g, byte b) => ViewExtensions.RunOnUi(() => Control.SetTextColor(new Color(r, g, b, a)));

		public void SetBackgroundColor(byte a, byte r, byte g, byte b) => ViewExtensions.RunOnUi(() => Control.SetBackgroundColor(new Color(r, g, b, a)));

		/// <summary>
		/// The pairs reach the observer on the UI thread.
		/// </summary>
		public IObservable<(ILabel control, TV value)> ObserveOn<TV>(IObservable<TV> observable) =>
			observable.ObserveOnWith<ILabel, TV>(this, (control, action) => ViewExtensions.RunOnUi(action));

		private void ListenToTouch()
		{
			if (touchListened)
				return;
			touchListened = true;
			Control.Touch += (sender, e) =>
			{
				e.Handled = false;
				if (e.Event.Action == MotionEventActions.Down)
					mouseDown?.Invoke(this, EventArgs.Empty);
				else if (e.Event.Action == MotionEventActions.Up)
					mouseUp?.Invoke(this, EventArgs.Empty);
			};
		}

		public static MyTextView<T> FromId(View view, int id) => new MyTextView<T>(view.FindViewById<T>(id));
	}

	public class MyTextView : MyTextView<TextView>
	{
		public MyTextView(TextView control) : base(control)
		{
		}
	}
}
