/*
 * Runs an async action only when no other run holds the single-slot lock, and drops calls that
 * arrive while it is held instead of queuing them. The release happens on a background task 500 ms
 * after the action finishes or throws. Calls made in that window are dropped too.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.View.Controller
{
    public sealed class AsyncLock
    {
        private readonly SemaphoreSlim innerLock = new SemaphoreSlim(1);

        public async Task TryLockedAsync(Func<Task> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            bool acquired = false;
            try
            {
                // Wait(0) never blocks: it returns false at once if the slot is taken, and the
                // action is then skipped.
                if (!innerLock.Wait(0))
                {
                    return;
                }

                acquired = true;

                await action.Invoke();
            }
            finally
            {
                if (acquired)
                {
                    Task.Run(async () =>
                    {
                        Logger.G("Waiting before releasing lock");
                        await Task.Delay(500);

                        Logger.G("Releasing lock, and the Kraken");
                        innerLock.Release();
                    });
                }
            }
        }
    }
}
