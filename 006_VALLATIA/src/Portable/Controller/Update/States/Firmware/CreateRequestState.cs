using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Update.States.Firmware
{
    /// <summary>
    /// Sends the tool's data to the update service; its answer is the id of the update request.
    /// </summary>
    public sealed class CreateRequestState : State<FirmwareUpdateController>
    {
        private readonly string fileContents;

        public CreateRequestState(FirmwareUpdateController controller, string fileContents) : base(controller)
        {
            this.fileContents = fileContents;
        }

        public override AsyncFlow<IState> RunFlow()
        {
            Controller.UpdateStep(UpdateStep.SendingRequest);
            return "download/new_request"
                .UploadFileRoundtripAsync("884prova.cks", fileContents)
                .LiftFlow()
                .Select(requestId => (IState)new DownloadState(Controller, requestId))
            ;                
        }
    }
}
