/*
 * Sends a JSON message over a websocket using the stored auth token, and retries once with
 * confirmed set to true when the server answers Unauthorized and the user agrees. A cancelled or
 * failed token lookup ends the call before any socket exists. Both sockets sit in using blocks, so
 * the first is disposed before the second is created.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Server;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Extensions
{
    public static class WebSocketServerUtils
    {
        [PublicAPI]
        public static async Task<CancellableFallible<IMessage>> WebSocketJSONAsync(this IServerUtils utils, string url, JToken message, Func<ADT.Unit> startedCallback, Func<IMessage, AsyncFlow<IMessage>> serialRoundtrip, bool isBluetooth, bool log = true)
        {
            // A cancelled or failed lookup is passed back as the same outcome retyped to IMessage,
            // and no request is sent; a null or unlisted result reaches the throwing default.
            var token = ServerUtils.RetrieveToken(utils.Application.Persistence);
            string authToken;
            switch (token)
            {
                case Cancelled<string> cancelled:
                    return cancelled.Cast<IMessage>();
                case Failed<string> failed:
                    return failed.Cast<IMessage>();
                case Success<string> success:
                    authToken = success.Value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            if (log) 
                ServerUtils.LogJSON(message, "JSON token");

            using (var ws = aux(false))
            {
                Logger.D($"Sending via websocket to {ServerSettings.Uri}/{url}");
                var outcome = await ws.SendInitialRequest();
                // Anything other than an Unauthorized failure is returned as is, including
                // success, cancellation and other errors.
                if (!(outcome is Failed<P5> failed && failed.Code == ErrorCode.Unauthorized))
                    return outcome.Select<P5, IMessage>(msg => msg);
                // The server's error text becomes the question; if the user declines, the result
                // is Cancelled rather than the failure.
                if (!await utils.Application.UI.AskAsync(failed.Error))
                    return Cancelled<IMessage>.Init();
            }

            using (var ws = aux(true))
            {
                Logger.D($"Sending via websocket to {ServerSettings.Uri}/{url}");
                var outcome = await ws.SendInitialRequest();
                return outcome.Select<P5, IMessage>(msg => msg);
            }

            // utils must also implement IHasCancellationToken or this cast throws; confirmed is
            // the only argument that differs between the two attempts.
            WebSocket aux(bool confirmed)
                => new WebSocket(url, message, ((IHasCancellationToken)utils).CancellationToken, authToken, startedCallback, serialRoundtrip, isBluetooth, confirmed);
        }
    }
}
