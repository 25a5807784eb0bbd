/*
 * Downloads the firmware image for one request id and turns the result into the next update state.
 * A successful download passes its bytes to DownloadSuccessState. A cancellation or failure is
 * first reported to the server through the error endpoint, and that same outcome is then returned,
 * cast to IState.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Update.States.Firmware
{
	public sealed class DownloadState : State<FirmwareUpdateController>
	{
		private readonly string downloadUrl;
		private readonly string errorUrl;
		private readonly string requestId;

		public DownloadState(FirmwareUpdateController controller, string requestId) : base(controller)
		{
			this.requestId = requestId ?? throw new ArgumentNullException(nameof(requestId));
			downloadUrl = "download/download/" + requestId;
			// Template for string.Format, where {0} becomes "Canceled" or the failure's error
			// text.
			errorUrl = "download/downloaded/" + requestId + "?completed=true&error_message={0}";
		}

		public override AsyncFlow<IState> RunFlow()
		{
			return (AsyncFlow<IState>)AnonymousFlow();
		}

		private async Task<CancellableFallible<IState>> AnonymousFlow()
		{
			Controller.UpdateStep(UpdateStep.FirmwareDownload);

			var file = await UpdateStateExtensions.UpdateGetRoundtripAsync(downloadUrl);
			switch (file)
			{
				case Cancelled<byte[]> canceled:
					// The result of this report is ignored, and the cancellation is returned
					// whatever the call yields.
					await UpdateStateExtensions.UpdateGetRoundtripAsync(string.Format(errorUrl, "Canceled"));
					return canceled.Cast<IState>();

				case Failed<byte[]> failed:
					await UpdateStateExtensions.UpdateGetRoundtripAsync(string.Format(errorUrl, failed.Error));
					return failed.Cast<IState>();

				case Success<byte[]> success:
					return new DownloadSuccessState(Controller, requestId, (byte[])success);

				default:
					throw new ArgumentOutOfRangeException(nameof(file), file, "Unexpected");
			}
		}
	}
}
