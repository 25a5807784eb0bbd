/*
 * Simulates a serial connection by replaying a recorded log of timestamped messages instead of
 * talking to a device. The constructor splits the log with IsBoring, keeps the first HC and HT
 * replies found among the matching entries, and leaves the rest in one shared enumerator. Each
 * roundtrip either answers a few message types directly or consumes the next two log entries as a
 * recorded request and its reply. Replies come back after the recorded gap between them. Callers
 * must send requests in the same order as the log, since the enumerator only moves forward.
 */
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.Serial.Connections;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using VALLATIA.Portable.Log;


namespace VALLATIA.Portable.Serial.Fake
{
    public abstract class LogReplayer : IConnection
    {
        public string Port => "Log Replayer";

        /// <summary>
        /// The getter always returns 100, and the setter ignores any value assigned.
        /// </summary>
        public double DeviceTypeTimeoutCoefficent { get { return 100; } set { } }

        private readonly IMessage hc;
        private readonly IMessage ht;

        /// <summary>
        /// Advanced twice by each matched roundtrip, once for the recorded request and once for its
        /// reply.
        /// </summary>
        private readonly IEnumerator<(DateTime time, IMessage msg)> queue;

        protected LogReplayer(IEnumerable<(DateTime time, IMessage msg)> messages)
        {
            var (hchl, rest) = messages.Partition(IsBoring);
            queue = rest;
            ExtractHCHT(hchl, out hc, out ht);
        }

        /// <summary>
        /// Stops as soon as both an HC reply and an HT reply have been seen. If either never
        /// appears it stays null, and the matching request is then answered with a null success.
        /// </summary>
        private static void ExtractHCHT(IEnumerator<(DateTime time, IMessage msg)> hchl, out IMessage hc, out IMessage ht)
        {
            hc = ht = null;
            while (hchl.MoveNext())
            {
                var msg = hchl.Current.msg;
                switch (msg.Type)
                {
                    case MessageType.HC_reply:
                        hc = msg;
                        if (ht != null)
                            return;
                        break;
                    case MessageType.HT_reply:
                        ht = msg;
                        if (hc != null)
                            return;
                        break;
                }
            }
        }

        private static bool IsBoring((DateTime time, IMessage msg) t) => t.msg.Type switch
        {
            MessageType.HC => true,
            MessageType.HC_reply => true,
            MessageType.HighLevelAck => true,
            MessageType.ACL => true,
            MessageType.HT => true,
            MessageType.HT_reply => true,
            MessageType.Nack => true,
            MessageType.Checksum_mismatch => true,
            _ => false
        };

        /// <summary>
        /// An exact raw match passes. For two Aux_DataTransferCommand messages, equal first 8 raw
        /// bytes are also enough, so the bytes after them may differ.
        /// </summary>
        private static bool Match(IMessage expected, IMessage asked) => expected.RawUnescaped.Equals(asked.RawUnescaped) || (expected.Type == asked.Type && expected.Type == MessageType.Aux_DataTransferCommand ? expected.RawUnescaped.Take(8).ToArray().ArrayEquals(asked.RawUnescaped.Take(8).ToArray()) : false);

        private async Task<CancellableFallible<IMessage>> InnerRoundtripWithTimeoutAsync(IMessage asked, CancellationToken token)
        {
            // Forces the method to finish asynchronously, even when it answers directly.
            await Task.Yield();

            // These types are answered without touching the queue.
            switch (asked.Type)
            {
                case MessageType.HC:
                    return new Success<IMessage>(hc);
                case MessageType.HT:
                    return new Success<IMessage>(ht);
                case MessageType.HighLevelAck:
                    return new Success<IMessage>(Model.Message.Led.HL.Success);
                case MessageType.Nack:
                    return new Nack('A');
            }

            if (!queue.MoveNext())
                return ErrorCode.QUEUE;

            var (time, msg) = queue.Current;

            // A mismatch is logged and reported as cancelled rather than as a failure, and the
            // consumed entry is not restored.
            if (!Match(msg, asked))
            {
                await Logger.E(ErrorCode.Generic, "Simulation failed");
                return Cancelled<IMessage>.Init();
            }

            if (!queue.MoveNext())
                return ErrorCode.QUEUE;

            var (timeout, message) = queue.Current;

            // A request logged at 10:00:00.000 with its reply at 10:00:00.250 gives a 250 ms wait.
            // A gap above 5 s, or a negative one, is replaced by 10 ms.
            var delta = timeout - time;

            if (delta.TotalSeconds > 5 || delta.TotalSeconds < 0)
                delta = TimeSpan.FromMilliseconds(10);

            await Task.Delay(delta, token);

            return new Success<IMessage>(message);
        }

        /// <summary>
        /// A reply that is not a TOut becomes null rather than a failure.
        /// </summary>
        public AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IRoundtripMessage<TOut> message, CancellationToken token) where TOut : class, IMessage => ((AsyncFlow<IMessage>)InnerRoundtripWithTimeoutAsync(message, token)).Select(msg => msg as TOut);
        /// <summary>
        /// A reply of neither type becomes null.
        /// </summary>
        public AsyncFlow<Either<TLOut, TROut>> RoundtripWithTimeoutAsync<TLOut, TROut>(IRoundtripMessage<TLOut, TROut> message, CancellationToken token) where TLOut : class, IMessage where TROut : class, IMessage => ((AsyncFlow<IMessage>)InnerRoundtripWithTimeoutAsync(message, token)).Select(msg => msg is TLOut tlout ? (Either<TLOut, TROut>)tlout : msg is TROut trout ? (Either<TLOut, TROut>)trout : null);
        public AsyncFlow<IMessage> UnsafeRoundtripWithTimeoutAsync(IMessage message, CancellationToken token) => (AsyncFlow<IMessage>)InnerRoundtripWithTimeoutAsync(message, token);

        /// <summary>
        /// Reports 0 without reading the file or calling update.
        /// </summary>
        public CancellableFallible<int> WriteFile(FileInfo file, int number, Action<int> update, bool log = false) => 0;

        public CancellableFallible<Unit> Close() => default(Unit);
    }
}
