using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Update;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// The settings page: installs firmware updates on the given tools and shows their progress on
	/// the page while it is open.
	/// </summary>
	public sealed class SettingsController : AbstractController<ISettingsPage, CloningPage>
	{
		public SettingsController([NotNull] ICloningApplication application, [NotNull] ISettingsPage page) : base(application, page)
		{
		}

		/// <summary>
		/// The tools are updated one after the other; a tool that fails shows the error and the
		/// next one is updated all the same.
		/// </summary>
		public async Task InstallFirmwareUpdatesAsync(params ToolInfoWithConnection[] tools)
		{
			this.Page.Updating = true;
			try
			{
				foreach (var tool in tools)
				{
					// The copy reports its end even after a failed file: a failure stays shown.
					var failed = false;
					var controller = new FirmwareUpdateController(tool, this.Application);
					controller.StatusUpdate += (sender, e) =>
					{
						if (!failed)
							this.ShowStatus(e.Percent / 100, e.Step == UpdateStep.UpdateCompleted ? Loc.Done : $"{e.Percent:F2}%");
					};
					controller.Failure += (sender, e) =>
					{
						failed = true;
						this.ShowStatus(null, Loc.Error);
					};
					await controller.UpdateAsync();
				}
			}
			finally
			{
				this.Page.Updating = false;
			}
		}

		private void ShowStatus(double? progress, string status)
		{
			if (this.Page.Closing)
				return;
			this.Application.UI.Invoke(() =>
			{
				if (progress.HasValue)
					this.Page.UpdateProgress.Value = progress.Value;
				this.Page.UpdateStatus.Text.Value = status;
			});
		}
	}
}
