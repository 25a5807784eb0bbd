using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Log
{
    /// <summary>
    /// The log's way to the web service: logs and crash reports go to "crack_service" as
    /// "app_logs.*" commands.
    /// </summary>
    public static partial class Logger
    {
        /// <summary>
        /// Sends the lines of the log with the extra data, with the token when one is stored. A
        /// failure throws a <see cref="FailureException"/>.
        /// </summary>
        public static async Task SendLogAsync(IServerUtils utils, string cmd, JObject extra, Func<IEnumerable<string>> linesFunc)
        {
            var message = utils.CreateJSONMessage(cmd);
            message["extra"] = extra;
            message["log"] = new JArray(linesFunc?.Invoke() ?? Enumerable.Empty<string>());
            var withoutToken = string.IsNullOrWhiteSpace(utils.Application.Persistence.RetrieveRawToken());
            if (await utils.PostJSONRoundtripAsync("crack_service", message, false, withoutToken) is Failed<JToken> failed)
                throw new FailureException(failed.Code ?? ErrorCode.Generic, failed.Error);
        }

        /// <summary>
        /// Logs the exception the extractor takes from the event and, with send set, reports it to
        /// the web service with the log's lines; a report that fails is dropped.
        /// </summary>
        public static async Task HandleExceptionAsync<T>(T e, Func<T, Exception> extractor, Func<IEnumerable<string>> linesFunc, IServerUtils utils, bool fatal, bool send) where T : class
        {
            var exception = extractor(e);
            await E(fatal ? LogTag.Fatal : LogTag.Unhandled, exception);
            if (!send || utils == null)
                return;
            try
            {
                await SendLogAsync(utils, fatal ? "app_logs.fatal" : "app_logs.exception", new JObject { ["exception"] = exception?.ToString() }, linesFunc);
            }
            catch (Exception)
            {
                // dropped log
            }
        }
    }
}
