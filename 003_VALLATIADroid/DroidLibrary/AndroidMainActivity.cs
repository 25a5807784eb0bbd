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
		/// The intent extra with the token of the user that another app, starting this one, has
		/// signed in.
		/// </summary>
		public const string ChainDataExtra = "chain_data";

		/// <summary>
		/// The token handed over by the app that started this one; null when the user did.
		/// </summary>
		public string ChainData => Intent?.GetStringExtra(ChainDataExtra);

		/// <summary>
		/// True between resuming and pausing: the user sees the activity.
		/// </summary>
		public bool IsVisible { get; private set; }

		/// <summary>
		/// The typeface of the app's assets named by <see cref="ServerSettings.mCustomFontTrueType"/>; null without one.
		/// </summary>
		public static Typeface GetCustomTypeface() => CustomTypeface.Get();

		public bool IsLaunchedByOther() => !string.IsNullOrEmpty(ChainData);

		protected override void OnResume()
		{
			base.OnResume();
			IsVisible = true;
		}

		protected override void OnPause()
		{
			IsVisible = false;
			base.OnPause();
		}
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
