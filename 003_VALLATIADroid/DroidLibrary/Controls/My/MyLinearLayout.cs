using Android.Widget;

namespace VALLATIA.DroidLibrary.Controls.My
{
	public sealed class MyLinearLayout : MyView<LinearLayout>
	{
		public MyLinearLayout(LinearLayout control) : base(control)
		{
		}
	}
}
