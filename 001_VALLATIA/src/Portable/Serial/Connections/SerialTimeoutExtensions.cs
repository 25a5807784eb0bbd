/*
 * Timeout helpers for serial work. Timeout runs a blocking action on the thread pool and waits up
 * to a limit; IO and socket exceptions become SerialDetached and an overrun becomes SerialTimeout.
 * TimeoutAsync races the action against a cancellation task and a polling timer. The timer's start
 * time sits in a box that is also handed to the action, so the deadline counts from whatever time
 * that box holds.
 */
using VALLATIA.Portable.ADT.Fallible;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Serial.Connections
{
    public static class SerialTimeoutExtensions
    {
        public static CancellableFallible<T> Timeout<T>(this Func<CancellableFallible<T>> action, Int32 timeout)
        {
            var task = Task.Run(() =>
            {
                // Socket exceptions are found by type name, so any exception whose type name
                // contains SocketException counts as a detach.
                try { return action(); }
                catch (System.IO.IOException) { return Log.ErrorCode.SerialDetached; }
                catch (Exception e) when (e.GetType().ToString().Contains("SocketException")) { return Log.ErrorCode.SerialDetached; }
            });
            try
            {
                try
                {
                    task.Wait(timeout);
                    // Once the limit passes, SerialTimeout is returned while the action task keeps
                    // running.
                    return task.IsCompleted ? task.Result : Log.ErrorCode.SerialTimeout;
                }
                catch (AggregateException e)
                {
                    // A single inner exception is rethrown alone, so the outer catches see its
                    // real type and not AggregateException.
                    if (e.InnerExceptions.Count == 1)
                    {
                        throw e.InnerExceptions[0];
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (System.IO.IOException) { return Log.ErrorCode.SerialDetached; }
            catch (Exception e) when (e.GetType().ToString().Contains("SocketException")) { return Log.ErrorCode.SerialDetached; }
        }

        /// <summary>
        /// Wraps the blocking action in an already finished task and reuses the Task overload,
        /// which still runs it through Task.Run.
        /// </summary>
        public static AsyncFlow<T> TimeoutAsync<T>(
            this Func<ConcurrentBox<DateTime>, CancellableFallible<T>> action, Int32 timeout, CancellationToken cancellationToken,
            [System.Runtime.CompilerServices.CallerMemberName] String callerMember = "", [System.Runtime.CompilerServices.CallerFilePath]String path = ""
        ) => (AsyncFlow<T>)new Func<ConcurrentBox<DateTime>, Task<CancellableFallible<T>>>(box => Task.FromResult(action(box)))
                 .TimeoutAsync(timeout, cancellationToken, callerMember, path);

        public static async Task<CancellableFallible<T>> TimeoutAsync<T>(
            this Func<ConcurrentBox<DateTime>, Task<CancellableFallible<T>>> action, Int32 timeout, CancellationToken cancellationToken,
            [System.Runtime.CompilerServices.CallerMemberName] String callerMember = "", [System.Runtime.CompilerServices.CallerFilePath]String path = ""
        )
        {
            var (timeoutTask, timeoutBox) = timeout.TimeoutTask();

            var actionTask = Task.Run(async () =>
            {
                return await action(timeoutBox);
            });
            var cancellationTask = cancellationToken.CancelTask<T>();

            var task = await Task.WhenAny(actionTask, cancellationTask, timeoutTask);
            // The action is checked before the winner, so a result that is ready wins even when
            // cancellation or the timeout has also finished.
            if (actionTask.IsCompleted)
            {
                return await actionTask;
            }
            else if (task == cancellationTask)
            {
                return Cancelled<T>.Init();
            }
            else if (task == timeoutTask)
            {
                Log.Logger.G($"Elapsed {timeoutTask.Result} ({path})", callerMember);
                return Log.ErrorCode.SerialTimeout;
            }
            else
            {
                return await actionTask;
            }
        }

        private static Task<Fallible<T>> CancelTask<T>(this CancellationToken cancellationToken)
        {
            var completionSource = new TaskCompletionSource<Fallible<T>>();
            cancellationToken.Register(() =>
            {
                // Finishes the cancellation task when the token is cancelled; the caller takes
                // that as cancellation and returns Cancelled, not this value.
                completionSource.SetResult(Log.ErrorCode.SerialDetached);
            });
            return completionSource.Task;
        }

        private static Tuple<Task<String>, ConcurrentBox<DateTime>> TimeoutTask(this Int32 timeout)
        {
            var start = new ConcurrentBox<DateTime>(DateTime.Now);
            return System.Tuple.Create(Task.Run(async () =>
            {
                while (true)
                {
                    // The deadline is worked out from the box again on every pass, so a later time
                    // stored there pushes the timeout back. With 3000 and no change, the loop
                    // sleeps about 3000 ms and returns; if start moved 2 s later meanwhile, it
                    // sleeps about 2000 ms more.
                    var end = start.Value + TimeSpan.FromMilliseconds(timeout);
                    if (DateTime.Now > end)
                    {
                        return $"Timeout started at: {start.Value}";
                    }
                    // The wait never drops below 10 ms, so a deadline just ahead does not turn
                    // into a busy loop.
                    await Task.Delay(Math.Max(10, (Int32)(end - DateTime.Now).TotalMilliseconds));
                }
            }), start);
        }
    }
}
