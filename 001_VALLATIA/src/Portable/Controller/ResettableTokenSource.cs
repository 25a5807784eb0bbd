/*
 * Wraps a CancellationTokenSource that can be swapped for a fresh one after cancellation, until
 * Stop is called; from then on Reset does nothing and the token stays cancelled.
 */
using System.Threading;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.Controller
{
    public sealed class ResettableTokenSource
    {
        private CancellationTokenSource source = new CancellationTokenSource();

        public CancellationToken Token => source.Token;

        public bool Stopped { get; private set; }

        public void Reset()
        {
            if (!Stopped && source.IsCancellationRequested)
            {
                // Tokens taken before Reset stay cancelled, so callers must read Token again after
                // resetting.
                source = new CancellationTokenSource();
            }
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
