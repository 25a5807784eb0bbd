/*
 * Runs the download step of a tool update: it reports the downloading status and fetches the
 * update package for the request ID. On success it hands the bytes to a DownloadSuccessState. On
 * failure it sends the error text to the server's completion address and then returns the same
 * error.
 */
namespace VALLATIA.Cloning.Controller.ToolUpdate.States
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using VALLATIA.Portable.ADT.Fallible;

    public sealed class DownloadState : IUpdateState
    {
        public DownloadState(string requestId)
        {
            this.requestId = requestId ?? throw new ArgumentNullException(nameof(requestId));
            this.downloadUrl = $"download/download/{requestId}";
            // The doubled braces keep a literal {0} placeholder in the interpolated string, so
            // that string.Format can insert the error message later.
            this.errorUrl = $"download/downloaded/{requestId}?completed=true&error_message={{0}}";
        }

        public async Task<Fallible<IUpdateState>> RunAsync(UpdateController controller, CancellationToken token)
        {
            controller.UpdateStatus(UpdateStatus.DownloadingUpdate, null);

            var result = await UpdateStateExtensions.UpdateGetRoundtripAsync(this.downloadUrl);
            return await result.Case(
                async (error, codes) =>
                {
                    await UpdateStateExtensions.UpdateGetRoundtripAsync(string.Format(this.errorUrl, error));
                    return new Fallible<IUpdateState>(error, codes);
                },
                content => Task.FromResult(new Fallible<IUpdateState>(new DownloadSuccessState(this.requestId, content))));
        }

        private readonly string downloadUrl;
        private readonly string errorUrl;
        private readonly string requestId;
    }
}
