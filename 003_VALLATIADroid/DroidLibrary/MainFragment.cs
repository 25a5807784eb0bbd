using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Controller.Duplication.States;

namespace VALLATIA.DroidLibrary
{
	/// <summary>
	/// The write page: it writes a key from the write info (a VIN, a precoding message) or, with
	/// none, copies an original key; cancelled, the app goes back to onCancelPage. The portable
	/// core has no controller of the write page yet, so the page shows the write info only.
	/// </summary>
	public abstract class MainFragment : AutoFragment
	{
		protected readonly WriteInfo writeInfo;
		protected readonly CloningPage onCancelPage;
		protected PrecodingParams precodingParams;

		protected MainFragment(WriteInfo writeInfo, CloningPage onCancelPage)
		{
			this.writeInfo = writeInfo;
			this.onCancelPage = onCancelPage;
		}

		/// <summary>
		/// None: the view is made in code.
		/// </summary>
		protected override int LayoutId => 0;

		protected override View CreateView(LayoutInflater inflater, ViewGroup container) => new TextView(inflater.Context)
		{
			Text = writeInfo is WriteInfo.FromVIN vin ? vin.Vin : (writeInfo as WriteInfo.Precoding)?.Message ?? string.Empty
		};

		protected override void SetupViews(View view)
		{
		}
	}
}
