using System;
using Android.Views;

namespace VALLATIA.DroidLibrary.Controls
{
	/// <summary>
	/// A click listener that runs an action.
	/// </summary>
	public sealed class ClickListener : Java.Lang.Object, View.IOnClickListener
	{
		private readonly Action action;

		public ClickListener(Action action)
		{
			this.action = action ?? throw new ArgumentNullException(nameof(action));
		}

		public void OnClick(View v) => action();
	}
}
