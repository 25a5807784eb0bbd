using Android.Views;
using Android.Widget;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.DroidLibrary.Controls.My
{
	public sealed class MyButton : MyTextView<Button>, IButton
	{
		public MyButton(Button control) : base(control)
		{
		}

		public static new MyButton FromId(View view, int id) => new MyButton(view.FindViewById<Button>(id));
	}
}
