using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using VALLATIA.DroidLibrary;

namespace VALLATIA.DroidLibrary.Controls
{
	/// <summary>
	/// A text view in the app's custom typeface, when it has one.
	/// </summary>
	public sealed class AltTextView : TextView
	{
		public AltTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var typeface = CustomTypeface.Get();
			if (typeface != null)
				SetTypeface(typeface, TypefaceStyle.Normal);
		}
	}
}
