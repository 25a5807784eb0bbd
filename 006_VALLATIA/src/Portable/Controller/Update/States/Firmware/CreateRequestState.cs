using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;

namespace VALLATIA.Cloning.Controller.ToolUpdate.States
{
    public sealed class CreateRequestState : IUpdateState
    {
        private readonly string fileContents;

        public CreateRequestState(string fileContents)
        {
            this.fileContents = fileContents;
        }

        public Task<Fallible<IUpdateState>> RunAsync(UpdateController controller, CancellationToken token)
        {
            controller.UpdateStatus(UpdateStatus.SendingRequest);
            return "download/new_request"
                .UploadFileRoundtripAsync("884prova.cks", fileContents)
                .Select<string, IUpdateState>(requestId => new DownloadState(requestId))
            ;                
        }
    }
}
