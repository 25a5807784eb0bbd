namespace VALLATIA.Cloning.Controller.ToolUpdate.States
{
    using System.Threading;
    using System.Threading.Tasks;
    using VALLATIA.Portable.ADT.Fallible;

    /// <summary>
    /// Represents a state in which the update download has been completed, and is waiting
    /// for the receipt to be confirmed.
    /// </summary>
    public sealed class DownloadSuccessState : IUpdateState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadSuccessState"/> class.
        /// </summary>
        /// <param name="requestId">The update request ID.</param>
        public DownloadSuccessState(string requestId, byte[] stream)
        {
            this.stream = stream;
            this.url = $"download/downloaded/{requestId}?completed=true";
        }

        /// <inheritdoc/>
        public Task<Fallible<IUpdateState>> RunAsync(UpdateController controller, CancellationToken token)
        {
            controller.UpdateStatus(UpdateStatus.SendingAcknowledgment, null);
            return UpdateStateExtensions.UpdateGetRoundtripAsync(this.url)
                .Select(success => (IUpdateState) new FirmwareUpdateState(this.stream));
        }

        private readonly byte[] stream;
        private readonly string url;
    }
}
