/*
 * Extension methods over connections. Roundtrip helpers send a message and yield the typed reply,
 * and antenna selection covers keys and firmware or transponder alternatives. A chunked upload
 * runs over an update connection in a fixed order: LED signals, a UI header with size and name,
 * numbered 64-byte UD chunks, then a closing UE chunk. Each step is its own UpdateRoundtrip and
 * must be acknowledged before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Keys;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.Message.Led;
using static VALLATIA.Portable.Model.Message.Led.PL;
using VALLATIA.Portable.Model.Message.Update;
using UD = VALLATIA.Portable.Model.Message.Update.UD;

namespace VALLATIA.Portable.Serial.Connections
{
    public static class ConnectionExtensions
    {
        private const int UpdateTimeout = 3000;
        /// <summary>
        /// Passes a default token, so the caller cannot cancel this roundtrip.
        /// </summary>
        public static AsyncFlow<TOut> RoundtripAsync<TOut>(this IConnection connection, IRoundtripMessage<TOut> message) where TOut : class, IMessage =>
            connection.RoundtripWithTimeoutAsync(message, default);

        public static AsyncFlow<TOut> RoundtripResultAsync<TOut>(this IConnection connection, IRoundtripMessage<TOut> message)
            where TOut : class, IResultMessage =>
            RoundtripResultAsync(connection, message, default);

        /// <summary>
        /// Binds the reply's Result into the flow via LiftFlow; the result selector then drops the
        /// lifted value and yields the reply message itself.
        /// </summary>
        public static AsyncFlow<TOut> RoundtripResultAsync<TOut>(
            this IConnection serial, IRoundtripMessage<TOut> message, System.Threading.CancellationToken token
        ) where TOut : class, IResultMessage =>
            serial.RoundtripWithTimeoutAsync(message, token)
                  .SelectMany(cast => AsyncFlowExtensions.LiftFlow(cast.Result),
                              (cast, success) => cast);

        /// <summary>
        /// Only an H1 key type of Axone1–4 or Viper1–4 gives Philips; a null key, a null H1 or any
        /// other type falls back to Both.
        /// </summary>
        public static AntennaType SafeAntenna(this Key before) =>
            before?.H1?.KeyType is KeyType.Axone1 or KeyType.Axone2 or KeyType.Axone3 or KeyType.Axone4 or KeyType.Viper1 or KeyType.Viper2 or KeyType.Viper3 or KeyType.Viper4
                ? AntennaType.Philips
                : AntennaType.Both;

        /// <summary>
        /// Gives Philips only when every alternative passes IsPhilipsAlternative; All is true for
        /// an empty sequence, so no alternatives also gives Philips.
        /// </summary>
        public static AntennaType SafeAntenna(this IEnumerable<Alternative> alternatives) =>
            alternatives.All(IsPhilipsAlternative) ? AntennaType.Philips : AntennaType.Both;

        /// <summary>
        /// The first lambda tests MG10-family firmware values, the second tests transponder values,
        /// TKM and GKM among them; any other value makes the alternative non-Philips.
        /// </summary>
        private static bool IsPhilipsAlternative(Alternative alternative) =>
            alternative.Case(
                fw => fw == Firmware.MG10 || fw == Firmware.MG10Sniffer || fw == Firmware.MG10Full || fw == Firmware.MG10Kia || fw == Firmware.MG10Daewoo,
                tsp => tsp == Transponder.MG10 || tsp == Transponder.MGDaewoo || tsp == Transponder.MGKia || tsp == Transponder.TKM || tsp == Transponder.GKM
            );

        /// <summary>
        /// Returns 0 on success, SerialNack when the header or any chunk is not acknowledged, and
        /// SerialTimeout on TimeoutException; nothing runs unless CheckOpen succeeds.
        /// </summary>
        public static CancellableFallible<int> WriteFile(this IUpdateConnection serial, string name, byte[] content, int number, Action<int> update, bool log) =>
            serial.CheckOpen().SelectMany<Unit, int>(_ =>
            {
                var source = content;
                try
                {
                    // The results of the LED roundtrips are ignored, so a failed LED command does
                    // not stop the upload.
                    SendLedCommandsForWriteFile(serial, number, log);

                    D($"Opened source: {name}");
                    if (!serial.UpdateRoundtrip(new UI(source.Length, name), UpdateTimeout, log))
                    {
                        return ErrorCode.SerialNack;
                    }

                    var start = DateTime.Now;

                    D($"Started");

                    var counter = 0;
                    Byte fileCounter = 1;

                    while (true)
                    {
                        // The last chunk goes out as UE with everything from counter onward. For
                        // 150 bytes: UD 0–63 (counter 1), UD 64–127 (counter 2), then 192 >= 150,
                        // so UE carries bytes 128–149 with counter 3. A file of 64 bytes or fewer
                        // sends only a UE.
                        if (counter + 64 >= source.Length)
                        {
                            if (!serial.UpdateRoundtrip(new UE(fileCounter, source.Skip(counter)), UpdateTimeout, log))
                            {
                                return ErrorCode.SerialNack;
                            }
                            D($"Finished");
                            break;
                        }

                        // Whole-number percent: counter 64 of 150 gives 42. The final UE chunk
                        // triggers no call, so 100 is never reported here.
                        update(counter * 100 / source.Length);

                        if (log)
                        {
                            var remaining = (counter * 100d / source.Length);
                            // Below 1% no ETA is computed, which also avoids dividing by the 0% of
                            // the first chunk.
                            if (remaining < 1d)
                            {
                                D($"{remaining:00}% [{counter} - {counter + 64} / {source.Length}]");
                            }
                            else
                            {
                                var now = DateTime.Now;
                                // Projects the total time as elapsed × 100 / percent: 10 s at 25%
                                // puts the ETA 40 s after start.
                                var eta = start + TimeSpan.FromMilliseconds((now - start).TotalMilliseconds * 100d / remaining);
                                D($"{remaining:00}% [{counter} - {counter + 64} / {source.Length}], ETA: {eta:T}");
                            }
                        }

                        var ud = new UD(fileCounter, source.Skip(counter).Take(64));

                        if (log)
                        {
                            D($"Built message with counter {counter}");
                        }

                        if (!serial.UpdateRoundtrip(ud, UpdateTimeout, log))
                        {
                            return ErrorCode.SerialNack;
                        }

                        // fileCounter is a Byte, so it wraps from 255 to 0 after 255 chunks.
                        fileCounter++;
                        counter += 64;
                    }

                    return 0;
                }
                catch (TimeoutException)
                {
                    return ErrorCode.SerialTimeout;
                }
            });

        private static void SendLedCommandsForWriteFile(IUpdateConnection serial, int number, bool log)
        {
            // All four LEDs blink first, then one LED chosen from number is switched on.
            serial.UpdateRoundtrip(CreatePL(Led.One | Led.Two | Led.Three | Led.Four, LedAction.Blink), UpdateTimeout, log);
            var actual = GetLeds(number);
            serial.UpdateRoundtrip(CreatePL(actual, LedAction.On), UpdateTimeout, log);
        }

        private static void D(string fmt) => Logger.D(LogTag.DeviceUpdate, fmt);

        /// <summary>
        /// number % 3 picks the LED, so 4 gives Three; a negative remainder, as in -1 % 3 = -1,
        /// falls to Four.
        /// </summary>
        private static Led GetLeds(int number) =>
            (number % 3) switch
            {
                0 => Led.Two,
                1 => Led.Three,
                _ => Led.Four,
            };
    }
}
