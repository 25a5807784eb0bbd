using System;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// A text input: the keyboard's Done key is Enter, its Next key is Next; while empty it shows
	/// its hint.
	/// </summary>
	public sealed class MyEditText : MyTextView<EditText>, IHintedTextBox
	{
		public MyEditText(EditText control) : base(control)
		{
			control.EditorAction += (sender, e) =>
			{
				e.Handled = true;
				if (e.ActionId == ImeAction.Done)
					Enter?.Invoke(this, EventArgs.Empty);
				else if (e.ActionId == ImeAction.Next)
					Next?.Invoke(this, EventArgs.Empty);
				else
					e.Handled = false;
			};
		}

		public event EventHandler Enter;

		public event EventHandler Next;

		public bool IsDefault => string.IsNullOrEmpty(Text.Value);

		public void FocusText() => ViewExtensions.RunOnUi(() => Control.RequestFocus());

		public static new MyEditText FromId(View view, int id) => new MyEditText(view.FindViewById<EditText>(id));
	}
}
