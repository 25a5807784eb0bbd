using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace VALLATIA.DroidLibrary.Controls
{
	/// <summary>
	/// A horizontal progress bar whose value goes from 0 to 1.
	/// </summary>
	public sealed class FlatProgressBar : ProgressBar
	{
		public FlatProgressBar(Context context, IAttributeSet attrs) : base(context, attrs, Android.Resource.Attribute.ProgressBarStyleHorizontal)
		{
		}

		public double Value
		{
			get => Progress / 100.0;
			set => Progress = (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 100);
		}
	}
}
