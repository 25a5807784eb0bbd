using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Extensions
{
    /// <summary>
    /// Talks JSON to the web service at <see cref="ServerSettings.Uri"/>. The stored token goes in an
    /// "Authorization: Bearer" header. A reply with a status of 400 or more fails with the reply's
    /// "msg" (localized when it is a key of <see cref="Loc"/>) and the code of its status.
    /// </summary>
    public static class ServerUtils
    {
        /// <summary>
        /// The message of a token that is not there; callers check for it by text.
        /// </summary>
        public const string EmptyToken = "Empty token";

        private static Task<CancellableFallible<Dictionary<string, ModelDetails>>> models;

        public static IServerUtils ToServerUtils(this IServerUtilsApplication application) => new ApplicationServerUtils(application);

        /// <summary>
        /// Posts the message. Unless withoutToken is set (login, registration), the stored token goes
        /// with it, and without one the call fails with <see cref="EmptyToken"/> before any request.
        /// With log unset the message and the reply (passwords, tokens) stay out of the log.
        /// </summary>
        public static AsyncFlow<JToken> PostJSONRoundtripAsync(this IServerUtils utils, string url, JObject message, bool log = true, bool withoutToken = false) =>
            RoundtripAsync(utils, HttpMethod.Post, url, message, log, withoutToken);

        public static AsyncFlow<JToken> GetJSONRoundtripAsync(this IServerUtils utils, string url) =>
            RoundtripAsync(utils, HttpMethod.Get, url, null, true, false);

        /// <summary>
        /// The model list of the server, fetched once; a failure is not kept, so the next call asks again.
        /// </summary>
        public static AsyncFlow<Dictionary<string, ModelDetails>> GetModelsCachedFlow(this IServerUtils utils)
        {
            var cached = models;
            if (cached != null && cached.Status == TaskStatus.RanToCompletion && cached.Result is Success<Dictionary<string, ModelDetails>>)
                return cached;
            AsyncFlow<JToken> reply = RoundtripAsync(utils, HttpMethod.Get, "models", null, false, true);
            return models = reply.Select(json => json.FromJToken<Dictionary<string, ModelDetails>>());
        }

        /// <summary>
        /// The message every command starts from: the command, the client's identity, the tool (the
        /// connected one when none is given) and the accessory's serial when there is one.
        /// </summary>
        public static JObject CreateJSONMessage(this IServerUtils utils, string cmd = null, string accessorySerial = null, IToolInfo tool = null)
        {
            var message = new JObject();
            if (cmd != null)
                message["cmd"] = cmd;
            message["client"] = JObject.FromObject(utils.Application.Http.GetClient());
            tool = tool ?? utils.Application.Serial?.Controller?.ToolInfo;
            if (tool != null)
                message["tool"] = JToken.FromObject(tool);
            if (accessorySerial != null)
                message["accessory"] = new JObject { ["serial"] = accessorySerial };
            return message;
        }

        /// <summary>
        /// Stores the token of a login reply or, without one, a fresh token the session cookie of the
        /// login gets from "users/token".
        /// </summary>
        public static AsyncFlow<string> FetchAndStoreTokenFlow(this IServerUtils utils, JToken authResult = null)
        {
            var given = (string)(authResult as JObject)?["token"];
            AsyncFlow<string> token = !string.IsNullOrWhiteSpace(given)
                ? given
                : HttpClientExtensions.GetRoundtripAsync("users/token").Select(ParseToken);
            return token.Where(t => AsyncFlowExtensions.InjectCode(() => utils.Application.Persistence.StoreToken(t)));
        }

        /// <summary>
        /// Asks the server whether the stored token lets this client in, telling it who the client is.
        /// </summary>
        public static AsyncFlow<JToken> Helo(this IServerUtils utils) =>
            utils.PostJSONRoundtripAsync("crack_service", utils.CreateJSONMessage("helo"));

        public static Task SendLogAsync(this IServerUtils utils, string cmd, JObject extra, Func<IEnumerable<string>> linesFunc) =>
            Logger.SendLogAsync(utils, cmd, extra, linesFunc);

        /// <summary>
        /// The stored token, or a failure with <see cref="EmptyToken"/> when there is none.
        /// </summary>
        public static CancellableFallible<string> RetrieveToken(IServerUtilsApplicationPersistence persistence)
        {
            var token = persistence.RetrieveRawToken();
            return string.IsNullOrWhiteSpace(token) ? new Failed<string>(EmptyToken, ErrorCode.ZeroLengthToken) : new Success<string>(token);
        }

        public static void LogJSON(JToken json, string title) => Logger.D(LogTag.Server, $"{title}: {json?.ToString(Formatting.None)}");

        /// <summary>
        /// The code of an HTTP error status; null for the statuses the codes do not name.
        /// </summary>
        public static ErrorCode? ToErrorCode(HttpStatusCode status)
        {
            switch ((int)status)
            {
                case 400: return ErrorCode.MalformedRequest;
                case 401: return ErrorCode.NotLoggedIn;
                case 403: return ErrorCode.NotEnoughPrivileges;
                case 500: return ErrorCode.InternalServerError;
                case 502: return ErrorCode.BadGateway;
                default: return null;
            }
        }

        private static CancellableFallible<string> ParseToken(string reply)
        {
            try
            {
                var token = (string)JObject.Parse(reply)["token"];
                if (!string.IsNullOrWhiteSpace(token))
                    return new Success<string>(token);
            }
            catch (JsonException)
            {
            }
            return new Failed<string>(reply, ErrorCode.CouldNotMatchToken);
        }

        private static async Task<CancellableFallible<JToken>> RoundtripAsync(IServerUtils utils, HttpMethod method, string url, JObject message, bool log, bool withoutToken)
        {
            string token = null;
            if (!withoutToken)
            {
                switch (RetrieveToken(utils.Application.Persistence))
                {
                    case Success<string> success:
                        token = success.Value;
                        break;
                    case NonSuccess<string> nonSuccess:
                        return nonSuccess.Cast<JToken>();
                }
            }
            if (log && message != null)
                LogJSON(message, $"{method} {url}");
            using (var request = new HttpRequestMessage(method, $"{ServerSettings.Uri}/{url}"))
            {
                if (token != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (message != null)
                    request.Content = new StringContent(message.ToString(Formatting.None), Encoding.UTF8, "application/json");
                string text;
                HttpResponseMessage response;
                try
                {
                    response = await HttpClientExtensions.CreateClient().SendAsync(request);
                    text = await response.Content.ReadAsStringAsync();
                }
                catch (HttpRequestException e)
                {
                    Logger.D(LogTag.Server, e);
                    return new Failed<JToken>(Loc.Cannot_communicate_with_the_server, ErrorCode.WebException);
                }
                using (response)
                {
                    JToken json = null;
                    try
                    {
                        json = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
                    }
                    catch (JsonException)
                    {
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        var error = (string)(json as JObject)?["msg"] ?? (string.IsNullOrWhiteSpace(text) ? response.ReasonPhrase : text);
                        Logger.D(LogTag.Server, $"{method} {url}: {(int)response.StatusCode} {error}");
                        return new Failed<JToken>(Loc.ResourceManager.GetString(error) ?? error, ToErrorCode(response.StatusCode));
                    }
                    if (json == null)
                        return new Failed<JToken>(Loc.Unexpected_answer_from_server, ErrorCode.JSONInvalidFormat);
                    if (log)
                        LogJSON(json, $"reply to {url}");
                    return json;
                }
            }
        }
    }
}
