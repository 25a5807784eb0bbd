/*
 * Drives a diagnostics page with two buttons: one sends the app logs, and the other runs a
 * firmware update on the device stored as preferred. Setup must run first. It wires the send
 * button, and only when a preferred device is stored does it enable the update button, add the
 * device name and serial to its label and wire it. The update uses the connected tool if there is
 * one, or else enumerates reconnect candidates for the preferred device, then updates each in turn
 * and shows progress and failure on the button label via the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Update;
using VALLATIA.Portable.Controller.Update.States;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller.Pages
{
	public sealed class DiagnosticsController : IServerUtils, IHasCancellationToken
	{
		[NotNull]
		private readonly ICloningApplication application;

		[NotNull]
		private readonly IButton sendButton;

		[NotNull]
		private readonly IButton updateButton;

		/// <summary>
		/// Filled in Setup; null means no device was stored, so the update button stays disabled
		/// and its click is never wired.
		/// </summary>
		[CanBeNull]
		private PreferredDevice preferred;

		public DiagnosticsController([NotNull] ICloningApplication application,
			[NotNull] IButton updateButton,
			[NotNull] IButton sendButton)
		{
			this.application = application ?? throw new ArgumentNullException(nameof(application));
			this.updateButton = updateButton ?? throw new ArgumentNullException(nameof(updateButton));
			this.sendButton = sendButton ?? throw new ArgumentNullException(nameof(sendButton));
		}

		public void Setup()
		{
			this.sendButton.Click += LogExtensions.SafeWrapAsync(this.SendLogsAsync);
			// Disabled before the lookup so that, with no preferred device, the button stays off.
			this.updateButton.Enabled.Value = false;

			this.preferred = this.application.Persistence.RetrievePreferredDevice();
			if (this.preferred == null)
				return;

			this.updateButton.Enabled.Value = true;
			// Adds a second label line with the display name for the device type, then the serial.
			this.updateButton.Text.Value +=
				"\n" + this.application.UI.CustomMiniName(this.preferred.DeviceType) + " " + this.preferred.Serial;
			this.updateButton.Click += LogExtensions.SafeWrapAsync(this.UpdateAsync);
		}

		private void ControllerOnFailure(object sender, EventArgs e)
		{
			// Routed through UI.Invoke because the firmware controller raises this while running
			// inside Task.Run.
			this.application.UI.Invoke(() => this.updateButton.Text.Value = Loc.Error);
		}

		private void ControllerOnStatusUpdate(object sender, StepUpdateEventArgs e)
		{
			// Two decimals, so 42.5 shows as "42.50%"; with null args the number formats as empty
			// and only "%" shows.
			this.application.UI.Invoke(() => this.updateButton.Text.Value = $"{e?.Percent:F2}%");
		}

		private async Task SendLogsAsync()
		{
			// Re-enabled only in the catch, so after a successful send the button stays off.
			this.sendButton.Enabled.Value = false;
			try
			{
				await Logger.SendLogAsync(this, "app_logs.user_sent", null, () => new string[0]);
				await Logger.W(ErrorCode.Information, Loc.Logs_sent);
			}
			catch
			{
				this.sendButton.Enabled.Value = true;
				throw;
			}
		}

		private async Task UpdateAsync()
		{
			// Guards a call made before Setup found a device; the click is only wired in that
			// case.
			if (this.preferred == null)
				return;

			try
			{
				this.updateButton.Enabled.Value = false;
				await Task.Run(async () =>
				{
					var connected = this.application.Serial.Controller.ToolInfo;
					// A connected tool is used alone. Otherwise candidates are kept if they are
					// minis or have both a root path and a serial, and any whose tool-info
					// conversion fails is dropped, because OrDefault yields null and the next
					// Where removes it.
					var devices = connected != null
						? new List<ToolInfoWithConnection> {connected}
						: await this.application.Serial.EnumerateForReconnect(this.preferred)
						.Where(lazyToolInfo => lazyToolInfo.DeviceType.IsMini ||
						                       (!string.IsNullOrWhiteSpace(lazyToolInfo.RootPath) &&
						                        !string.IsNullOrWhiteSpace(lazyToolInfo.Serial)))
						.SelectMany(lazyToolInfo => lazyToolInfo.ToToolInfoAsync().OrDefault(),
							(lazyToolInfo, tool) => new {lazyToolInfo, tool})
						.Where(a => a.tool != null)
						.Select(a => a.tool)
						.ToListAsync();
					if (devices.Count == 0)
					{
						await Logger.E(ErrorCode.NoDevice, "No device connected");
						return;
					}

					// Devices are updated one after another; an exception for one is logged at
					// debug level and the loop goes on to the next.
					foreach (var handle in devices)
					{
						try
						{
							var controller = new FirmwareUpdateController(handle, this.application);
							controller.StatusUpdate += this.ControllerOnStatusUpdate;
							controller.Failure += this.ControllerOnFailure;
							await Task.Run(async () => await controller.UpdateAsync());
						}
						catch (Exception e)
						{
							Logger.D(e);
						}
					}
				});

				// Reached also when no device was found or an update threw, because those cases
				// are handled inside the task.
				this.updateButton.Text.Value = Loc.Done;
			}
			finally
			{
				// Runs whether or not the task threw, so the button is never left disabled.
				this.updateButton.Enabled.Value = true;
			}
		}

		public IServerUtilsApplication Application => this.application;

		/// <summary>
		/// None means server calls made through this context cannot be cancelled.
		/// </summary>
		public System.Threading.CancellationToken CancellationToken => System.Threading.CancellationToken.None;
	}
}
