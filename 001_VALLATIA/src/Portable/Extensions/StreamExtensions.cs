/*
 * Reads whole streams into bytes or text. Both methods fill one reused 256-byte buffer, copy each
 * chunk out at its real length, and join the chunks at the end; an IOException from a read becomes
 * a TimeoutException with the elapsed read time in Data["time"]. The async variant also races each
 * read against cancellation and one overall timeout, stops early once a chunk ends in CR LF, and
 * decodes the bytes as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ReadAllBytes(this Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var buffer = new byte[256];
            var readList = new List<byte[]>();
            while (true)
            {
                var start = DateTime.Now;
                int read;
                try
                {
                    read = stream.Read(buffer, 0, buffer.Length);
                }
                catch (IOException exception)
                {
                    throw new TimeoutException("Timeout in ReadStringFromStreamAsync", exception) { Data = { ["time"] = DateTime.Now - start } };
                }

                if (read == 0)
                {
                    break;
                }

                var readArray = new byte[read];
                Array.Copy(buffer, readArray, read);
                readList.Add(readArray);
            }

            return readList.Concat();
        }

        public static async Task<string> ReadStringFromStreamAsync(this Stream received, int timeoutMillis, CancellationToken token) 
        {
            if(received == null)
            {
                throw new ArgumentNullException(nameof(received));
            }

            var buffer = new byte[256];
            var readList = new List<byte[]>();
            var cancelTaskCompletionSource = new TaskCompletionSource<int>();
            var cancelTask = cancelTaskCompletionSource.Task;

            // Counts down in 500 ms steps, so the limit rounds up: 1200 ms takes three steps,
            // about 1500 ms. It starts once, so the limit covers the whole call, not each read.
            var timeoutTask = Task.Run(async () =>
            {
                while (timeoutMillis > 0 && !token.IsCancellationRequested)
                {
                    await Task.Delay(500, token);
                    timeoutMillis -= 500;
                }

                return -2;
            }, token);

            // Cancellation completes cancelTask with -1, so WhenAny wakes even if the pending read
            // does not end.
            token.Register(() =>
            {
                cancelTaskCompletionSource.SetResult(-1);
            });

            int read;
            // Loops until a read returns 0, or the chunk just read is longer than two bytes and
            // ends in CR LF; earlier chunks are not checked for the ending.
            do
            {
                if (token.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                var start = DateTime.Now;
                var readTask = received.ReadAsync(buffer, 0, buffer.Length, token);
                var task = await Task.WhenAny(cancelTask, readTask, timeoutTask);

                if (task == timeoutTask)
                {
                    var exception = new TimeoutException("Timeout in ReadStringFromStreamAsync") { Data = { ["time"] = DateTime.Now - start } };
                    throw exception;
                }
                else if (token.IsCancellationRequested || task == cancelTask)
                {
                    throw new TaskCanceledException();
                }

                try
                {
                    // Only the read task gets here, so the -1 and -2 results are never counted as
                    // bytes.
                    read = await task;
                }
                catch (IOException exception)
                {
                    throw new TimeoutException("Timeout in ReadStringFromStreamAsync", exception) { Data = { ["time"] = DateTime.Now - start } };
                }

                if (read != 0)
                {
                    var readArray = new byte[read];
                    Array.Copy(buffer, readArray, read);
                    readList.Add(readArray);
                }
            } while (read != 0 && !(read > 2 && buffer[read - 1] == '\n' && buffer[read - 2] == '\r'));

            var total = readList.Concat();

            return System.Text.Encoding.UTF8.GetString(total, 0, total.Length);
        }
    }
}
