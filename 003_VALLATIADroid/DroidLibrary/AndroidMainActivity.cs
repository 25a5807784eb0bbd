using System;
using Android.App;
using Android.Graphics;
using VALLATIA.Portable;
using VALLATIA.Portable.Log;

namespace VALLATIA.DroidLibrary
{
	/// <summary>
	/// Base of the app's main activity; TN is the page type the app navigates with.
	/// </summary>
	public abstract class AndroidMainActivity<TActivity, TN> : Activity
		where TActivity : AndroidMainActivity<TActivity, TN>
		where TN : class
	{
		/// <summary>
		/// The typeface of the app's assets named by <see cref="ServerSettings.mCustomFontTrueType"/>; null without one.
		/// </summary>
		public static Typeface GetCustomTypeface() => CustomTypeface.Get();
	}

	/// <summary>
	/// The custom typeface, loaded once.
	/// </summary>
	internal static class CustomTypeface
	{
		private static readonly Lazy<Typeface> typeface = new Lazy<Typeface>(() =>
		{
			var path = ServerSettings.mCustomFontTrueType;
			if (string.IsNullOrEmpty(path))
				return null;
			try
			{
				return Typeface.CreateFromAsset(Application.Context.Assets, path);
			}
			catch (Exception exception)
			{
				Logger.D($"No typeface {path}: {exception.Message}");
				return null;
			}
		});

		public static Typeface Get() => typeface.Value;
	}
}
