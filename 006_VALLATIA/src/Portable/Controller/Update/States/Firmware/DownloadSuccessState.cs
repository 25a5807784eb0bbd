/*
 * Confirms a finished download to the server and, once that call succeeds, moves on to
 * FirmwareWriteState with the downloaded bytes.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Update.States.Firmware
{
	public sealed class DownloadSuccessState : State<FirmwareUpdateController>
	{
		private readonly byte[] stream;
		private readonly string url;

		public DownloadSuccessState(FirmwareUpdateController controller, string requestId, byte[] stream) :
			base(controller)
		{
			this.stream = stream;
			url = "download/downloaded/" + requestId + "?completed=true";
		}

		public override AsyncFlow<IState> RunFlow()
		{
			Controller.UpdateStep(UpdateStep.FirmwareWrite);

			// Select discards the confirmation's response, so only the bytes held since
			// construction reach the write state.
			return AsyncFlowExtensions.LiftFlow(UpdateStateExtensions.UpdateGetRoundtripAsync(url))
				.Select(success => (IState)new FirmwareWriteState(Controller, stream));
		}
	}
}
