/*
 * Wraps a CancellationTokenSource so that cancellation can be reset: Reset swaps in a fresh source
 * after a cancel, and Stop cancels permanently.
 */
using System.Threading;

namespace VALLATIA.Portable.Controller
{
    public sealed class ResettableTokenSource
    {
        private CancellationTokenSource source = new CancellationTokenSource();

        public CancellationToken Token => source.Token;

        public bool Stopped { get; private set; } = false;

        public void Reset()
        {
            // Tokens read before Reset stay cancelled, so callers must read Token again, and after
            // Stop Reset does nothing.
            if (!Stopped && source.IsCancellationRequested)
                source = new CancellationTokenSource();
        }

        public void Cancel()
        {
            source.Cancel();
        }

        public void Stop()
        {
            Stopped = true;
            Cancel();
        }
    }
}
