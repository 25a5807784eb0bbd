using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.DroidLibrary
{
	/// <summary>
	/// The write page: its status shows what the user must do, each step of the write and the
	/// outcome; it first shows the write info (the VIN, the precoding message) it was opened with.
	/// Cancelled, the app goes back to onCancelPage.
	/// </summary>
	public abstract class MainFragment : CrossFragment<WriteController>, IWritePage
	{
		protected readonly WriteInfo writeInfo;
		protected readonly CloningPage onCancelPage;
		protected PrecodingParams precodingParams;

		protected MainFragment(WriteInfo writeInfo, CloningPage onCancelPage)
		{
			this.writeInfo = writeInfo;
			this.onCancelPage = onCancelPage;
		}

		public ILabel Status { get; private set; }

		public override IServerUtilsApplication Application => Portable.App.Current;

		/// <summary>
		/// None: the view, the status, is made in code.
		/// </summary>
		protected override int LayoutId => 0;

		protected override View CreateView(LayoutInflater inflater, ViewGroup container) => new TextView(inflater.Context)
		{
			Text = writeInfo is WriteInfo.FromVIN vin ? vin.Vin : (writeInfo as WriteInfo.Precoding)?.Message ?? string.Empty
		};

		protected override WriteController OnPageCreate(View view)
		{
			Status = new MyTextView((TextView)view);
			return new WriteController(Portable.App.Current, this);
		}
	}
}
